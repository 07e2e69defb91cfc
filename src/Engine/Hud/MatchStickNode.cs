/*
 * Draws the HUD matchstick, which burns down from its top while a match is lit. Init builds the
 * unburned stick, the burned part and an animated flame, and subscribes to the light state's
 * change event, which switches drawing on or off. Update advances the flame and moves the
 * burned/unburned boundary by the elapsed time in MatchLightState. Draw renders both parts with
 * the source rectangles Update computed. MatchLightState must be assigned, through LightMatchStick
 * or CharacterState.ApplyState, before the event turns the stick active.
 */
using System;
using LD27.Engine.LevelState;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine.Hud
{
    public class MatchStickNode : EntityNode
    {
        /// <summary>
        /// Burn rate in pixels per second of lit time. At the 15000 ms limit of MatchLightState,
        /// the boundary sits 210 pixels below the top.
        /// </summary>
        private const int PixelPerSecondsBurned = 14;

        private float _totalElapsed;

        public Rectangle Bounds;

        private Rectangle _matchstickSourceRectangle;
        private Rectangle _matchstrickBurnedSourceRectangle;

        private bool _matchIsActive = false;

        public GameWorld GameWorld { get; set; }
        public SpriteEntity MatchStickEntity { get; set; }
        public SpriteEntity MatchStickBurnedEntity { get; set; }

        public AnimatedPhysicsEntity MatchStickFireEntity { get; set; }
        public bool IsBurning { get; set; }
        public MatchLightState MatchLightState { get; set; }

        public MatchStickNode(GraphicsDevice graphicsDevice, GameWorld gameWorld, Rectangle bounds) : base(graphicsDevice)
        {
            GameWorld = gameWorld;
            Bounds = bounds;
            SpriteBatch = new SpriteBatch(graphicsDevice);
        }

        public void Init(Texture2D matchStickTexture, Texture2D matchstickBurnedTexture, Texture2D fireTexture, MatchLightState lightState)
        {
            MatchStickEntity = new SpriteEntity(matchStickTexture);
            MatchStickEntity.Bounds = Bounds;
            this.AddEntity(MatchStickEntity);

            MatchStickBurnedEntity = new SpriteEntity(matchstickBurnedTexture);
            MatchStickBurnedEntity.Bounds = Bounds;
            this.AddEntity(MatchStickBurnedEntity);

            MatchStickFireEntity = new AnimatedPhysicsEntity(fireTexture, 64, 64, 1, 7, 0, 10.0F,0,0);
            MatchStickFireEntity.Bounds = new Rectangle(Bounds.X - 10, Bounds.Y - 30, 64, 64);
            this.AddEntity(MatchStickFireEntity);

            // The handler only flips _matchIsActive. Update reads times from the MatchLightState
            // property, not from this lightState.
            lightState.OnMatchLightStateChanged += OnMatchLightStateChanged;
        }

        private void OnMatchLightStateChanged(object sender, bool isActive, EventArgs e)
        {
            _matchIsActive = isActive;
        }

        public void LightMatchStick(MatchLightState matchLightState, GameTime gameTime)
        {
            MatchLightState = matchLightState;
            _totalElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public override void Update(GameTime gameTime)
        {
            MatchStickFireEntity.Update(gameTime, this);

            if (!_matchIsActive)
                return;

            // Null means no match is lit or it burned past 15000 ms; the bounds then keep their
            // last values.
            double? seconds = MatchLightState.ElapsedTimeSinceLightOn(gameTime);

            if(!seconds.HasValue)
                return;

            // The light state reports milliseconds, hence the division by 1000. After 5000 ms, 5 *
            // 14 = 70, so the boundary sits 70 pixels below Bounds.Y.
            int newY = (int)((seconds.Value / 1000) * PixelPerSecondsBurned) + Bounds.Y;
            
            MatchStickEntity.Bounds = new Rectangle(MatchStickEntity.Bounds.X, newY, MatchStickEntity.Bounds.Width, Bounds.Height - (newY - Bounds.Y));
            // With 70 burned pixels the unburned part is drawn at newY with height Bounds.Height -
            // 70. Its source rectangle starts 70 rows into the texture, so the bottom of the stick
            // image stays in place.
            _matchstickSourceRectangle = new Rectangle(0, -1 *(Bounds.Y - newY), MatchStickEntity.Bounds.Width, Bounds.Height - (newY - Bounds.Y));
            MatchStickBurnedEntity.Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, newY - Bounds.Y);
            _matchstrickBurnedSourceRectangle = new Rectangle(0, 0, Bounds.Width, newY - Bounds.Y);

            MatchStickFireEntity.Bounds = new Rectangle(MatchStickFireEntity.Bounds.X, newY - 40, 64, 64);
        }

        public override void Draw(GameTime gameTime)
        {
            this.SpriteBatch.Begin();
            
            if (_matchIsActive)
            {
                this.SpriteBatch.Draw(MatchStickEntity.Texture, MatchStickEntity.Bounds, _matchstickSourceRectangle, Color.White);
                this.SpriteBatch.Draw(MatchStickBurnedEntity.Texture, MatchStickBurnedEntity.Bounds, _matchstrickBurnedSourceRectangle, Color.White);

                MatchStickFireEntity.Draw(gameTime, this);
            }

            this.SpriteBatch.End();
        }
    }
}
