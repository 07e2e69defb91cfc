using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27
{
    /// <summary>
    /// Class representing a SpriteSheet Texture with different animated frames
    /// </summary>
    public class AnimatedTexture
    {
        TimeSpan _lastFrameChangeTime;
        SpriteBatch _spriteBatch;

        bool _drawnFirstFrame;

        bool _isAnimationRunning;

        /// <summary>
        /// Creates a new Animated Texture
        /// </summary>
        /// <param name="device">game device</param>
        /// <param name="texture">texture</param>
        /// <param name="frameWidth">single frame width</param>
        /// <param name="frameDisplayDuration">display time duration per frame</param>
        public AnimatedTexture( GraphicsDevice device, Texture2D texture, int frameWidth, TimeSpan frameDisplayDuration )
        {
            Texture = texture;
            FrameWidth = frameWidth;
            FrameDisplayDuration = frameDisplayDuration;

            if ( texture.Width % frameWidth != 0 )
            {
                throw new Exception();
            }

            FrameCount = texture.Width / frameWidth;

            _spriteBatch = new SpriteBatch( device );
        }

        /// <summary>
        /// Duration to display every other frame.
        /// Use this if you need different durations for odd/even frames.
        /// Set this to null if you don't need it (default).
        /// </summary>
        public TimeSpan? OddFrameDisplayDuration { get; set; }

        /// <summary>
        /// Is this animation looped? (automatically turned back to 0 after last frame)
        /// </summary>
        public bool IsLooped { get; set; }

        /// <summary>
        /// Display duration per frame
        /// </summary>
        public TimeSpan FrameDisplayDuration { get; private set; }

        /// <summary>
        /// Updates the animation to check whether the next frame is to be displayed
        /// </summary>
        /// <param name="gameTime">current gametime</param>
        /// <returns>returns true if the animation has finished</returns>
        public bool Update( GameTime gameTime )
        {
            if (!IsAnimationRunning)
            {
                return true;
            }

            if ( !_drawnFirstFrame )
            {
                _lastFrameChangeTime = gameTime.TotalGameTime;
                return false;
            }

            TimeSpan displayTime = FrameDisplayDuration;

            if ( OddFrameDisplayDuration.HasValue && CurrentFrame % 2 != 0 )
            {
                displayTime = OddFrameDisplayDuration.Value;
            }

            if (gameTime.TotalGameTime - _lastFrameChangeTime >= displayTime)
            {
                // got to next frame
                if ((++CurrentFrame) >= FrameCount )
                {
                    if (IsLooped)
                    {
                        CurrentFrame = 0;
                    }
                    else
                    {
                        IsAnimationRunning = false;
                        return true;
                    }

                }

                _lastFrameChangeTime = gameTime.TotalGameTime;
            }

            return false;
        }

        /// <summary>
        /// Render Position of animated texture
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// Rotation Origin of animated texture
        /// </summary>
        public Vector2 RotationOrigin { get; set; }

        /// <summary>
        /// Rotation angle in rad for animated texture
        /// </summary>
        public float RotationAngle { get; set; }

        /// <summary>
        /// Scale of animated texture
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// Draws the animated texture based on its current frame.
        /// </summary>
        public void Draw()
        {
            _drawnFirstFrame = true;
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise, null);

            _spriteBatch.Draw(Texture,
                Position,
                new Rectangle( CurrentFrame * FrameWidth, 0, FrameWidth, Texture.Height ),
                Color.White,
                RotationAngle,
                RotationOrigin,
                Scale,
                SpriteEffects.None,
                0.0f);
       
            _spriteBatch.End();
        }

        /// <summary>
        /// Start/stop animation
        /// </summary>
        public bool IsAnimationRunning
        {
            get { return _isAnimationRunning; }
            set 
            { 
                if ( _isAnimationRunning == value )
                {
                    return;
                }

                _isAnimationRunning = value; 
                _drawnFirstFrame = false;
            }
        }

        /// <summary>
        /// Total frame count of animation
        /// </summary>
        public int FrameCount { get; private set; }

        /// <summary>
        /// Current frame of animation
        /// </summary>
        public int CurrentFrame { get; set; }

        /// <summary>
        /// Raw texture used for animation
        /// </summary>
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// Width of a single animation frame
        /// </summary>
        public int FrameWidth { get; private set; }
    }
}
