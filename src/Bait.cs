/*
 * A drifting bait sprite, in a male or female variant chosen by the constructor flag, moves by its
 * velocity each update and slowly spins while it moves. LoadContent must run before Update or
 * Draw, since it sets the texture, the rotation origin and the sprite batch. Update reads the
 * seafloor height from the game, which must be an LD27Game. Once the next step would reach the
 * seafloor line, position and rotation stop changing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace LD27
{
    public class Bait : DrawableGameComponent
    {
        Texture2D _texture;
        SpriteBatch _spriteBatch;
        float _rotationAngle;
        bool _currentFrame = true;
        Vector2 _velocity;
        Vector2 _rotationOrigin;

        public Bait(Game game, bool male)
            : base(game)
        {
            IsMale = male;
        }

        public bool IsMale { get; private set; }

        protected override void LoadContent()
        {
            base.LoadContent();
            if (IsMale)
            {
                _texture = Game.Content.Load<Texture2D>("BaitForMale");
            }
            else
            {
                _texture = Game.Content.Load<Texture2D>("BaitForFemale");
            }

            // The rotation origin is the texture centre, so Draw spins the bait in place and
            // Position marks its centre; integer division rounds down, e.g. a 33x20 texture gives
            // (16,10).
            _rotationOrigin = new Vector2(_texture.Width / 2, _texture.Height / 2);
            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTimeInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 newPosition = Position + Velocity * deltaTimeInSeconds;
            // The step is taken only while the new Y stays above the seafloor line, e.g. viewport
            // 480 and seafloor 60 need Y below 420; otherwise the bait stays where it is, with no
            // bounce.
            if (newPosition.Y < GraphicsDevice.Viewport.Height - ((LD27Game)(Game)).SeafloorHeight)
            {
                Position = newPosition;
                // The spin is one radian per second of game time, and only while the bait is
                // moving.
                _rotationAngle += deltaTimeInSeconds;
                float circle = MathHelper.Pi * 2;
                // Wraps the angle back under a full turn, e.g. 6.5 becomes about 0.217.
                _rotationAngle = _rotationAngle % circle;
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
                
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            _spriteBatch.Begin();
            // Each bait begins and ends its own batch, drawing at scale 1 around the centred
            // origin.
            _spriteBatch.Draw(_texture, Position, null, Color.White, _rotationAngle, _rotationOrigin, 1.0f, SpriteEffects.None, 0.0f);
            
            _spriteBatch.End();
        }
        
    }
}
