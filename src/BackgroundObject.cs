/*
 * Draws a fixed, non-rotating texture that takes part in the orbital scene through Orbital.
 * LoadContent loads the named texture, records its pixel size in Size and creates a SpriteBatch;
 * Draw then renders it each frame at ViewportPosition. It derives from Orbital rather than
 * Destructable, so its constructor never adds it to Level.Destructables.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LD27
{
    public class BackgroundObject : Orbital
    {
        Texture2D _texture;
        SpriteBatch _spriteBatch;

    
        public BackgroundObject(Level level, string textureName, float scale)
            : base(level, false, scale)
        {
            TextureName = textureName;
            this.AddToComponents();
        }

        public string TextureName { get; private set; }

        protected override void LoadContent()
        {
            base.LoadContent();

            _texture = Game.Content.Load<Texture2D>(TextureName);
            
            // Size is the raw texture size in pixels; Scale is applied only when drawing.
            Size = new Vector2( _texture.Width, _texture.Height );

            _spriteBatch = new SpriteBatch( GraphicsDevice );
        }

       
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);
        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);

            // Rotation 0 with Vector2.Zero as origin puts the texture's top-left corner at
            // ViewportPosition and never turns it, unlike the RotationOrigin used by Asteroid and
            // Boss.
            _spriteBatch.Draw( _texture,
                ViewportPosition,
                null,
                Color.White,
                0,
                Vector2.Zero,
                Scale,
                SpriteEffects.None,
                0.0f);

            _spriteBatch.End();
        }
    }
}
