/*
 * Keeps a list of entities that share one SpriteBatch. It updates each entity with a reference
 * back to this node, and draws them all inside a single Begin/End pair. A removal asked for while
 * Update is looping is queued and applied after the loop, because changing the list inside the
 * foreach would break its enumerator. Entities are unloaded when they are removed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    public class EntityNode
    {
        #region Properties

        public SpriteBatch SpriteBatch
        {
            get;
            set;
        }

        public List<Entity> Entities
        {
            get;
            private set;
        }

        public bool IsVisible
        {
            get;
            set;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// True only while Update runs. RemoveEntity reads it to decide between queueing the entity
        /// and removing it at once.
        /// </summary>
        private bool _updateing = false;
        private List<Entity> _entitiesToRemove = new List<Entity>();
        private bool _isInitialized = false;

        #endregion

        #region Init

        public EntityNode(GraphicsDevice graphicsDevice)
        {
            Entities = new List<Entity>();
            SpriteBatch = new SpriteBatch(graphicsDevice);
            IsVisible = true;
        }

        public virtual void Init()
        {

        }

        public void Unload()
        {
            foreach (Entity entity in Entities)
            {
                entity.Unload();
            }
        }

        #endregion

        #region Entities

        public virtual void AddEntity(Entity entity)
        {
            Entities.Add(entity);
        }

        public virtual void RemoveEntity(Entity entity)
        {
            if (_updateing)
            {
                _entitiesToRemove.Add(entity);
            }
            else
            {
                UnsaveRemoveEntity(entity);
            }
        }

        private void UnsaveRemoveEntity(Entity entity)
        {
            // This early return means a second queued removal of the same entity is ignored, so
            // the entity is unloaded only once.
            if(!Entities.Contains(entity))
                return;
            
            Entities.Remove(entity);
            entity.Unload();
        }

        #endregion

        #region Update and Draw
        public virtual void Update(GameTime gameTime)
        {
            _updateing = true;
          
            foreach (Entity entity in Entities)
            {
                entity.Update(gameTime, this);
            }

            // Runs after every entity's Update, so an entity queued for removal still gets this
            // frame's Update.
            foreach (Entity entity in _entitiesToRemove)
            {
                UnsaveRemoveEntity(entity);
            }

            _entitiesToRemove.Clear();

            _updateing = false;
        }

        public virtual void Draw(GameTime gameTime)
        {
            // A hidden node skips Begin/End entirely, but its Update still runs.
            if (!IsVisible)
                return;

            SpriteBatch.Begin();
            foreach (Entity entity in Entities)
                entity.Draw(gameTime, this);
            SpriteBatch.End();
        }
        #endregion
    }
}
