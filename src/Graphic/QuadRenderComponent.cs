using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Graphic
{
    /// <summary>
    /// Draws a texture stretched over a quad of the current render target.
    /// </summary>
    public class QuadRenderComponent : GameComponent
    {
        private readonly SpriteBatch _spriteBatch;

        public QuadRenderComponent(Game game) : base(game)
        {
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);
        }

        public void Render(Texture2D texture, Rectangle destination)
        {
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            _spriteBatch.Draw(texture, destination, Color.White);
            _spriteBatch.End();
        }
    }
}
