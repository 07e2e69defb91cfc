/*
 * A plain entity that draws its whole texture stretched over its bounds with no tint; Init and
 * Update do nothing. MatchStickNode draws these textures itself with cropped source rectangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    public class SpriteEntity : Entity
    {
        public Texture2D Texture;

        public SpriteEntity(Texture2D texture)
        {
            Texture = texture;
        }

        public override void Init(GameWorld world)
        {
        }

        public override void Update(GameTime gameTime, EntityNode node)
        {
        }

        public override void Draw(GameTime gameTime, EntityNode node)
        {
            node.SpriteBatch.Draw(Texture, Bounds, Color.White);
        }
    }
}
