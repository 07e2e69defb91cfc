using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    /// <summary>
    /// Base for everything an EntityNode updates and draws.
    /// </summary>
    public abstract class Entity
    {
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// The id of the map object the entity was read from; null for entities the code creates.
        /// </summary>
        public int? EntityId { get; set; }

        public abstract void Init(GameWorld world);
        public abstract void Update(GameTime gameTime, EntityNode node);
        public abstract void Draw(GameTime gameTime, EntityNode node);

        public virtual void Unload()
        {
        }
    }
}
