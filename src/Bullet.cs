/*
 * A short-lived projectile that carries no explosion texture or sound, so once destroyed
 * Destructable removes it on its next update. It skips its own collision check; other
 * Destructables detect it and are destroyed only when IsAntiEnemy is set. Update ends its life
 * either when a player bullet leaves the visible area or once it has existed for more than five
 * seconds.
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
    /// <summary>
    /// Class representing colliding bullets
    /// </summary>
    public class Bullet : Destructable
    {
        Texture2D _texture;

        SpriteBatch _spriteBatch;

        private TimeSpan? _birthTime;

        public Bullet( Level level, string textureName )
            : base( level, null, null, 1.0f)
        {
            CalculateOrbitAngle = true;
            // Hits are found from the other side, in Destructable.CheckForCollisions on the object
            // being hit.
            SkipCollisionCheck = true;

            TextureName = textureName;
            AddToComponents();
        }

        //flags this bullets as being shot by the player ship
        public bool IsAntiEnemy { get; set; } 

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
            
        }

        public override void Update(GameTime gameTime)
        {
            // base.Update runs first; when Destroying is already true it is what removes the
            // bullet, since the texture is null.
            base.Update(gameTime);

            if ( Destroying )
            {
                // already destroyed once
                return;
            }

            // Only player bullets are dropped when off screen; enemy bullets expire on the timer
            // alone.
            if ( IsAntiEnemy && !Level.IsVisible( this ))
            {
                Destroy(gameTime);
                
                // no longer relevant
                return;
            }

            // The constructor has no GameTime, so the birth time is taken on the first Update; a
            // bullet first updated at 12.0 s is destroyed on the first update after 17.0 s.
            if (_birthTime == null)
            {
                _birthTime = gameTime.TotalGameTime;
            }
            else
            {
                var lifeTime = gameTime.TotalGameTime - _birthTime;

                if ( lifeTime > TimeSpan.FromMilliseconds( 5000 ))
                {
                    Destroy( gameTime );
                }
            }
        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);

            _spriteBatch.Draw(_texture,
                ViewportPosition,
                null,
                Color.White,
                RotationAngle,
                RotationOrigin,
                Scale,
                SpriteEffects.FlipVertically,
                0.0f);

            _spriteBatch.End();
        }
    }
}
