/*
 * Base for objects that can be hit and explode. The constructor adds the object to
 * Level.Destructables, and LoadContent loads the optional explosion sound and animation. While
 * alive, Update checks for collisions before running the Orbital update; Destroy switches it to
 * destroying, starts the animation and sound, notifies Level and calls the OnDestroyed hook. From
 * then on Update only advances the explosion, and when it ends, or at once when there is no
 * animation, the object leaves Level.Destructables, Level.Interactables and Game.Components and
 * IsDead is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LD27
{
    public class Destructable : Orbital
    { 

        private AnimatedTexture _texture;
        

        SoundEffect _explosionSound;
        SpriteBatch _spriteBatch;

        public string ExplosionSoundName { get; private set; }
        public string ExplosionTextureName { get; private set; }

        TimeSpan _shotStartTime;

        public Destructable(Level level, string explosionTextureName, string explosionSoundName, float scale) : base( level, true, scale)
        {
            ExplosionSoundName = explosionSoundName;
            ExplosionTextureName = explosionTextureName;

            Level.Destructables.Add( this );
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            if ( ExplosionSoundName != null )
            {
                _explosionSound = Game.Content.Load<SoundEffect>( ExplosionSoundName );   
            }
            
            if ( ExplosionTextureName != null )
            {
                // The sheet is cut into 64-pixel frames shown 70 ms each; a width that is not a
                // multiple of 64 makes AnimatedTexture throw, and a 512-pixel sheet gives 8
                // frames, about 560 ms.
                _texture = new AnimatedTexture( GraphicsDevice, Game.Content.Load<Texture2D>( ExplosionTextureName ), 64, TimeSpan.FromMilliseconds( 70 ) );
            }
           
            _spriteBatch = new SpriteBatch( GraphicsDevice );
        }

        public bool SkipCollisionCheck { get; set; }

        void CheckForCollisions( GameTime gameTime )
        {
            if ( !Level.IsInRangeForCollisionDetection( this ) || SkipCollisionCheck )
            {
                return;
            }

            // Level.CheckForCollisions yields at most one other object.
            var otherObject = Level.CheckForCollisions( this, Level.Interactables );

            if ( otherObject != null )
            {
                if ( otherObject is Bullet )
                {
                    var bullet = otherObject as Bullet;

                    // Only a player bullet destroys anything here, and never the Ship itself; both
                    // the bullet and this object are destroyed.
                    if ( bullet.IsAntiEnemy && !( this is Ship ))
                    {
                        bullet.Destroy(gameTime);
                        this.Destroy( gameTime );
                    }
                }
            }
        }
        
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (!Destroying)
            {
                CheckForCollisions( gameTime );

                // The Orbital update runs only while alive, so it stops once destruction begins.
                base.Update(gameTime);
            }
            else
            {
                // AnimatedTexture.Update returns true once the non-looped animation has passed its
                // last frame.
                if (_texture == null || _texture.Update(gameTime))
                {
                    Level.Destructables.Remove( this );
                    Level.Interactables.Remove( this );
                    Game.Components.Remove(this);

                    IsDead = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Destroying && _texture != null)
            {
                _texture.Position = ViewportPosition;
                _texture.RotationAngle = RotationAngle;
                _texture.RotationOrigin = RotationOrigin;
                _texture.Scale = Scale;
                
                _texture.Draw();
            }
        }

        public bool Destroying { get; private set; }

        public bool IsDead { get; set; }
        /// <summary>
        /// It does not test Destroying itself, so callers such as Bullet.Update check it first.
        /// </summary>
        public void Destroy(GameTime gameTime)
        {
            Destroying = true;

            if (_texture != null)
            {
                // Turning the animation on resets its first-frame flag, so frame timing starts
                // from the next Draw.
                _texture.IsAnimationRunning = true;
            }
            
            _shotStartTime = gameTime.TotalGameTime;

            if (_explosionSound != null)
            {
                _explosionSound.Play();
            }
		
            Level.OnObjectDestroyed( this );
            
            OnDestroyed();
        }

        /// <summary>
        /// Empty hook called at the end of Destroy, after Level has been notified, for subclasses
        /// to react.
        /// </summary>
        protected virtual void OnDestroyed()
        {
            
        }
    }
}
