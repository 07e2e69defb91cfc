/*
 * An enemy that keeps its own course until the player ship comes near, then fires one volley of
 * enemy bullets, chases the ship, and returns to its earlier velocity once the ship moves away.
 * The nullable _velocityBeforeActivation holds the state between frames: null means inactive, a
 * value means a volley has been fired and holds the velocity to restore. Hits, the explosion and
 * removal come from Destructable, with fixed explosion texture and sound names.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LD27
{
    public class Boss : Destructable
    {
        Texture2D _texture;

        private KeyboardState _lastKeyState;
        SpriteBatch _spriteBatch;

        public Boss(Level level, string textureName) : base(level, "Explosion", "ShipExplosionSound", 1.0f)
        {
            CalculateOrbitAngle = true;
            TextureName = textureName;

            BulletCount = 3;

            AddToComponents();
        }

        public string TextureName { get; set; }

        protected override void LoadContent()
        {
            base.LoadContent();

            _texture = Game.Content.Load<Texture2D>(TextureName);
            Size = new Vector2(_texture.Width, _texture.Height);

            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }


        public override void Initialize()
        {
            base.Initialize();

            _lastKeyState = Keyboard.GetState();
        }

        public int BulletCount { get; set; }
        public float ShotStrenght { get; set; }

        /// <summary>
        /// Null while the ship is out of range; set on the first frame in range and cleared when
        /// the ship leaves.
        /// </summary>
        Vector2? _velocityBeforeActivation;
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            Ship ship = Level.Ship;

            float distanceToShip = (ship.ViewportPosition - ViewportPosition).Length();


            // The distance is measured in viewport coordinates and compared with the Y component
            // of Level.ViewportSizeCartesian.
            if (distanceToShip < Level.ViewportSizeCartesian.Y)
            {
                // The chase and bullet directions come from the polar positions, normalized to
                // unit length.
                Vector2 direction = ship.PositionPolar - PositionPolar;
                direction.Normalize();
                
                if (!_velocityBeforeActivation.HasValue)
                {
                    // shoot

                    for (int i = 0; i < BulletCount; i++)
                    {
                        var bullet = new Bullet(Level, "BulletEnemy");
                        bullet.PositionPolar = PositionPolar;
                        // Each pass creates two bullets whose first polar velocity component is
                        // offset by 50·i with alternating sign: for BulletCount 3 the offsets are
                        // 0, +50 and −100, each paired with −ShotStrenght and +ShotStrenght,
                        // giving six bullets. The local is overwritten, but each Bullet has
                        // already registered itself through its constructor.
                        bullet.VelocityPolar = direction  + new Vector2(50 * i* (i % 2 == 0 ? -1 : 1), -ShotStrenght);

                        bullet = new Bullet(Level, "BulletEnemy");
                        bullet.PositionPolar = PositionPolar;
                        bullet.VelocityPolar = direction + new Vector2(50 * i * (i % 2 == 0 ? -1 : 1), ShotStrenght);
                    }
                }

                // Same test as the volley above, so the velocity is saved on the same single frame
                // that fires.
                if (!_velocityBeforeActivation.HasValue)
                {
                    _velocityBeforeActivation = VelocityPolar;
                }


                // While in range the velocity follows the ship, scaled 150 on X and 5 on Y; a
                // direction of (0.6, 0.8) gives (90, 4).
                VelocityPolar = new Vector2( 150 * direction.X, 5 * direction.Y );
            }
            else
            {
                // Restores the saved velocity and clears the state, so a later approach fires a
                // fresh volley.
                if ( _velocityBeforeActivation.HasValue )
                {
                    VelocityPolar = _velocityBeforeActivation.Value;
                }

                _velocityBeforeActivation = null;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);

            if (!Destroying)
            {
                _spriteBatch.Draw(_texture,
                    ViewportPosition,
                    null,
                    Color.White,
                    RotationAngle,
                    RotationOrigin,
                    Scale,
                    SpriteEffects.FlipVertically,
                    0.0f);
            }
            

            _spriteBatch.End();
        }
    }
}
