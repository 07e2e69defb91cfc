using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    /// <summary>
    /// An entity drawn with its whole texture as a single frame.
    /// </summary>
    public class SpritePhysicsEntity : AnimatedPhysicsEntity
    {
        public SpritePhysicsEntity(Texture2D texture) : base(texture, texture.Width, texture.Height, 1, 1, 0, 0, 0, 0)
        {
        }
    }
}
