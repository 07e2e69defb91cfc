using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    /// <summary>
    /// Draws one Width x Height frame of a sprite sheet of Rows x Columns frames, read row by row,
    /// and steps through the sheet while Playing. Init gives it a body in the level's world.
    /// </summary>
    public class AnimatedPhysicsEntity : Entity
    {
        private int _currentFrame;
        private float _frameElapsed;

        public Texture2D Texture { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Rows { get; set; }
        public int Columns { get; set; }
        public bool Playing { get; set; }

        /// <summary>
        /// Seconds each frame is shown.
        /// </summary>
        public float AnimationSpeed { get; set; }

        public Body Body { get; set; }
        public World World { get; private set; }

        /// <summary>
        /// For map entities, which set the sheet in Init.
        /// </summary>
        public AnimatedPhysicsEntity()
        {
        }

        public AnimatedPhysicsEntity(Texture2D texture, int width, int height, int rows, int columns, int startFrame, float framesPerSecond, int x, int y)
        {
            Texture = texture;
            Width = width;
            Height = height;
            Rows = rows;
            Columns = columns;
            _currentFrame = startFrame;
            AnimationSpeed = 1f / framesPerSecond;
            Playing = true;
            Bounds = new Rectangle(x, y, width, height);
        }

        public override void Init(GameWorld world)
        {
            World = world.PhysicsWorld;
            Body = LoadPhysicsBody();
        }

        protected virtual Body LoadPhysicsBody()
        {
            return null;
        }

        /// <summary>
        /// Called when the last frame has been shown; the sheet starts again from the first.
        /// </summary>
        protected virtual void OnAnimationCompleted()
        {
        }

        public override void Update(GameTime gameTime, EntityNode node)
        {
            if (!Playing)
                return;

            _frameElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_frameElapsed < AnimationSpeed)
                return;

            _frameElapsed = 0;
            if (++_currentFrame >= Rows * Columns)
            {
                _currentFrame = 0;
                OnAnimationCompleted();
            }
        }

        public override void Draw(GameTime gameTime, EntityNode node)
        {
            if (Texture == null)
                return;

            var source = new Rectangle(_currentFrame % Columns * Width, _currentFrame / Columns * Height, Width, Height);
            node.SpriteBatch.Draw(Texture, Bounds, source, Color.White);
        }

        public override void Unload()
        {
            if (World != null && Body != null)
                World.RemoveBody(Body);
        }
    }
}
