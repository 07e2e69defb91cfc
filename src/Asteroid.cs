/*
 * Draws a textured rock that spins steadily until it is destroyed, relying on Destructable for
 * collisions, the explosion and removal. LoadContent loads the texture, stores its unscaled pixel
 * size in Size and picks a random starting angle; Update then turns it a little every frame, and
 * Draw shows the rock only while it is not being destroyed.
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
    public class Asteroid : Destructable
    {
        Texture2D _texture;
        SpriteBatch _spriteBatch;

        public Asteroid(Level level, string textureName, string explosionTextureName, string explosionSoundName, float scale) : base( level, explosionTextureName, explosionSoundName, scale)
        {
            TextureName = textureName;
            AddToComponents();
        }

        public string TextureName { get; private set; }

        protected override void LoadContent()
        {
            base.LoadContent();

            _texture = Game.Content.Load<Texture2D>(TextureName);
            Size = new Vector2(_texture.Width, _texture.Height);

            _spriteBatch = new SpriteBatch(GraphicsDevice);

            // Next returns a whole number from 0 to 359, assigned directly as the starting angle.
            RotationAngle = Level.Random.Next( 0, 360 );
        }
     
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float elpasedSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;

            RotationAngle += elpasedSeconds;
            // Adding elapsed seconds turns the rock at one radian per second whatever the frame
            // rate; the modulo keeps the angle below 2π, so 7.0 becomes about 0.717.
            RotationAngle %= 2 * (float) Math.PI;
        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // base.Draw has already drawn the explosion while Destroying is true, so the rock
            // sprite is skipped then.
            if (!Destroying)
            {
                _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);

                _spriteBatch.Draw(_texture,
                    ViewportPosition,
                    null,
                    Color.White,
                    RotationAngle,
                    RotationOrigin,
                    Scale,
                    SpriteEffects.None,
                    0.0f);

                _spriteBatch.End();
            }      
        }
    }
}
