using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using LD27.Engine.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LD27.Engine
{
    /// <summary>
    /// The player: the arrow keys move it, Space lights one of its matches.
    /// </summary>
    public class Character : SpritePhysicsEntity
    {
        /// <summary>
        /// Pixels per second.
        /// </summary>
        private const float Speed = 150f;

        /// <summary>
        /// Health lost each time the burning match hurts the character.
        /// </summary>
        private const float BurnDamage = 5f;

        private GameWorld _gameWorld;
        private KeyboardHandler _keyboardHandler;

        public float Health { get; set; }
        public int Matches { get; set; }
        public MatchLightState MatchLightState { get; private set; }

        public Character(Texture2D texture) : base(texture)
        {
            Health = 100f;
            Matches = 1;
            MatchLightState = new MatchLightState();
        }

        public override void Init(GameWorld world)
        {
            base.Init(world);
            _gameWorld = world;

            _keyboardHandler = new KeyboardHandler();
            _keyboardHandler.GetTrigger(Keys.Space).Triggered += LightMatch;
        }

        /// <summary>
        /// A moving body in Category.Cat1, the category that springs traps and collects pickups.
        /// Round, so that sliding along a wall it does not catch where two wall tiles meet.
        /// </summary>
        protected override Body LoadPhysicsBody()
        {
            var body = BodyFactory.CreateCircle(World, PhysicsConverter.ToPhysicsValue(Bounds.Width / 2f), 1f,
                                                PhysicsConverter.ToPhysicsValue(Bounds.Center.ToVector2()));
            body.BodyType = BodyType.Dynamic;
            body.FixedRotation = true;
            return body;
        }

        private void LightMatch(GameTime time)
        {
            if (Matches == 0)
                return;

            Matches -= 1;
            MatchLightState.FireOn(time);
            _gameWorld.HudMatchStick.LightMatchStick(MatchLightState, time);
        }

        public override void Update(GameTime gameTime, EntityNode node)
        {
            _keyboardHandler.UpdateKeyTrigger(gameTime);

            KeyboardState state = Keyboard.GetState();
            Vector2 direction = Vector2.Zero;
            if (state.IsKeyDown(Keys.Left)) direction.X -= 1;
            if (state.IsKeyDown(Keys.Right)) direction.X += 1;
            if (state.IsKeyDown(Keys.Up)) direction.Y -= 1;
            if (state.IsKeyDown(Keys.Down)) direction.Y += 1;
            Body.LinearVelocity = PhysicsConverter.ToPhysicsValue(direction * Speed);

            if (MatchLightState.RequireHit(gameTime))
                Health -= BurnDamage;

            Vector2 center = PhysicsConverter.ToGameValue(Body.Position);
            Bounds = new Rectangle((int)center.X - Bounds.Width / 2, (int)center.Y - Bounds.Height / 2, Bounds.Width, Bounds.Height);
        }
    }
}
