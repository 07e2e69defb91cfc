/*
 * An animated fish sprite swims inside the water area, switching between two textures at a random
 * interval per fish and facing the way it moves. The constructor draws the frame interval and
 * scale from a shared static Random, and LoadContent picks the male or female texture pair. Update
 * moves the fish by its velocity, but when the next step would leave the water band or the screen
 * sideways, it keeps the fish in place and reverses and jitters its velocity instead. Setting
 * Velocity also sets FacingLeft, which Draw uses to mirror the sprite; the game must be an
 * LD27Game to supply the water bounds.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace LD27
{
    public class Fish : DrawableGameComponent
    {
        float _scale;
        TimeSpan _frameChangeInterval;
        bool _currentFrame = true;
        Texture2D _texture1;
        Texture2D _texture2;
        SpriteBatch _spriteBatch;
        TimeSpan _lastFrameChange;
        Vector2 _velocity;
        /// <summary>
        /// One shared, tick-seeded instance means fish created in the same tick still get different
        /// intervals and scales.
        /// </summary>
        private static Random _random = new Random(Environment.TickCount);

        public Fish(Game game, bool male)
            : base(game)
        {
            IsMale = male;
            // Between 400 and 699 milliseconds, since the upper bound of Next is exclusive.
            _frameChangeInterval = TimeSpan.FromMilliseconds(_random.Next(400, 700));
            int r = _random.Next(0, 50);
            // r runs from 0 to 49 and 0 is treated as 1, so the scale is at most 2 (r of 0 or 1),
            // 1.25 for r of 4 and about 1.02 for r of 49; most fish come out just over normal
            // size.
            _scale = 1f + (1.0f / ((r == 0) ? 1 : r));            
        }

        public bool IsMale { get; private set; }
        public TimeSpan AttentionSpan { get; set; }

        protected override void LoadContent()
        {
            base.LoadContent();
            if (IsMale)
            {
                _texture1 = Game.Content.Load<Texture2D>("FishMale1");
                _texture2 = Game.Content.Load<Texture2D>("FishMale2");
            }
            else
            {
                _texture1 = Game.Content.Load<Texture2D>("FishFemale1");
                _texture2 = Game.Content.Load<Texture2D>("FishFemale2");
            }

            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public bool FacingLeft {get;set;}
        public override void Update(GameTime gameTime)
        {
            //alternate between images every X milliseconds
            TimeSpan duration = gameTime.TotalGameTime - _lastFrameChange;
            // _lastFrameChange starts at zero, so with a 500 ms interval the first flip comes once
            // total game time passes 500 ms.
            if (duration > _frameChangeInterval)
            {
                _currentFrame = !_currentFrame;
                _lastFrameChange = gameTime.TotalGameTime;
            }         

            Vector2 newPosition = Position + Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            LD27Game game = (LD27Game)Game;

            // Position is the sprite's top-left corner, so only that point is checked, against the
            // sky plus surface band, the seafloor line and both screen edges. On a failed check
            // the fish does not move this frame; its velocity is negated and gets a random
            // addition of -5 to 49 on each axis, e.g. (30,0) at the right edge may become
            // (-10,10). If the new velocity still points out, it flips again on the next update.
            if (newPosition.Y > (game.SkyHeight + game.SeaSurfaceHeight) && //not out of the water (up)
                newPosition.Y < (GraphicsDevice.Viewport.Height - game.SeafloorHeight) && // not on the seafloor (down)
                newPosition.X > 0 && //not off the screen (left)
                newPosition.X < GraphicsDevice.Viewport.Width) //not off the screen (right)
            {
                Position = newPosition;
            }
            else
            {
                //go in a new/random direction (and alternate the direction)
                Velocity = -Velocity + new Vector2(_random.Next(-5, 50), _random.Next(-5, 50));
            }

            base.Update(gameTime);
        }

        public Vector2 Position { get; set; }

        public Vector2 Velocity
        {
            get 
            { 
                return _velocity; 
            }
            set 
            {
                _velocity = value;
                // FacingLeft follows the sign of X, so a zero X velocity faces right.
                FacingLeft = _velocity.X < 0;
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            Texture2D texture;
            if (_currentFrame)
                texture = _texture1;
            else
                texture = _texture2;

            // Point sampling keeps the scaled texture unsmoothed, and alpha blending lets
            // transparent pixels show the background.
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);
            SpriteEffects effect = FacingLeft ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            // The zero origin makes Position the top-left corner, so scaling grows the sprite
            // right and down, and a flip mirrors it within the same box.
            _spriteBatch.Draw(texture, Position, null, Color.White, 0, Vector2.Zero, _scale, effect, 0);
            _spriteBatch.End();
        }
    }
}
