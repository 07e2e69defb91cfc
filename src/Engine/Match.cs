/*
 * A collectable match that draws its texture at its bounds. When collected, it adds one match to
 * the character and removes itself from the world's Matches node. Init must run first, since it
 * stores the world and loads the texture that the other members use.
 */
using LD27.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    class Match : CollectableEntity
    {
        private GameWorld _gameWorld;
        private Texture2D _matchTexture;

        public override void Update(GameTime gameTime, EntityNode node)
        {
        }

        public override void Draw(GameTime gameTime, EntityNode node)
        {
            node.SpriteBatch.Draw(_matchTexture, Bounds, Color.White);
        }

        public override void Init(GameWorld world)
        {
            base.Init(world);

            _gameWorld = world;
            _matchTexture = world.Game.Content.Load<Texture2D>("Match");
        }

        protected override void RemoveEntity()
        {
            _gameWorld.Matches.RemoveEntity(this);
        }

        protected override void RaiseCollection()
        {
            _gameWorld.CharacterNode.Character.Matches += 1;
        }
    }
}
