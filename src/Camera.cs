/*
 * A camera component holds a view matrix built from position, direction and up, plus an
 * orthographic projection sized to the window. The constructor normalizes target minus position
 * into the direction and builds the view at once; Update rebuilds it each frame from the current
 * position and direction. The keyboard helper moves the position on the horizontal plane, and the
 * mouse helper turns the direction by yaw and by limited pitch, recentring the mouse after each
 * read so the next read measures only new movement. The 2D properties map 3D X and Z onto a plane
 * with Z negated.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LD27
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Holds the mouse state taken right after recentring; CheckMouse measures movement from
        /// it.
        /// </summary>
        MouseState prevMouseState;

        /// <summary>
        /// currentPitch accumulates every applied pitch step, so the limit is checked against the
        /// total tilt, not against one step.
        /// </summary>
        float currentYaw = 0,
            totalPitch = MathHelper.Pi / 4,//don't let it spin upside down
            currentPitch = 0;

        /// <summary>
        /// The distance per call, shared among however many arrow keys are down.
        /// </summary>
        float speed = 0.015f;

        public Matrix View { get; protected set; }
        public Matrix Projection { get; protected set; }
        public Vector3 Position3D { get; protected set; }
        public Vector2 Position2D
        {
            // X stays X and Z is negated into Y, so moving along -Z gives a rising Y.
            get { return new Vector2(Position3D.X, -Position3D.Z); }
        }
        public Vector2 Direction2D
        {
            get { return new Vector2(Direction3D.X, -Direction3D.Z); }
        }
        public Vector3 Direction3D { get; private set; }
        public Vector3 Up { get; private set; }

        public Camera(Game game, Vector3 pos, Vector3 target, Vector3 up)
            : base(game)
        {
            Position3D = pos;
            Vector3 dir = (target - pos);
            dir.Normalize();
            Direction3D = dir;
            Up = up;
            CreateLookAt();

            // Width and height match the window in pixels, giving one world unit per pixel, with
            // depth kept between 0.1 and 20000.
            Projection = Matrix.CreateOrthographic(
                Game.Window.ClientBounds.Width,
                Game.Window.ClientBounds.Height,
                .1f, 20000.0f);
        }

        public override void Initialize()
        {
           // Recentring first leaves prevMouseState at the window centre, so the first mouse read
           // measures from there.
           ResetMousePosition();
            base.Initialize();
        }

        private void ResetMousePosition()
        {
            Mouse.SetPosition(Game.Window.ClientBounds.Width / 2, Game.Window.ClientBounds.Height / 2);
            prevMouseState = Mouse.GetState();
        }

        private void CheckKeyboard()
        {
            Vector3 moveVector = Position3D;

            int numActiveKeys = 0;
            bool up = Keyboard.GetState().IsKeyDown(Keys.Up);
            bool down = Keyboard.GetState().IsKeyDown(Keys.Down);
            bool left = Keyboard.GetState().IsKeyDown(Keys.Left);
            bool right = Keyboard.GetState().IsKeyDown(Keys.Right);
            if (up)
                numActiveKeys++;
            if (down)
                numActiveKeys++;
            if (left)
                numActiveKeys++;
            if (right)
                numActiveKeys++;

            // With Up and Left held, each key gets 0.0075 of the 0.015, so diagonal moves are not
            // twice as fast.
            float speedToMoveThisFrame = speed / (float)numActiveKeys;

            Vector3 cameraDirection = Direction3D;
            // Zeroing Y keeps movement on the horizontal plane, so looking up or down never
            // changes height.
            cameraDirection.Y = 0.0f;

            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                moveVector += cameraDirection * speedToMoveThisFrame;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                moveVector -= cameraDirection * speedToMoveThisFrame;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                // With Up (0,1,0) and direction (0,0,-1), the cross product is (-1,0,0), so Left
                // moves toward -X; sideways moves are 0.8 of forward speed.
                moveVector += Vector3.Cross(Up, cameraDirection) * speedToMoveThisFrame * 0.8f;
                
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                moveVector -= Vector3.Cross(Up, cameraDirection) * speedToMoveThisFrame * 0.8f;
            }

            // The position is written only when at least one arrow key is down.
            if (numActiveKeys  > 0)
            {
                Vector3 diff = moveVector-Position3D;
                diff.Normalize();
                Vector2 diff2d = new Vector2(diff.X, -diff.Z);
                Vector2 current2d = new Vector2(Position3D.X, -Position3D.Z);
                Vector2 eyePos = current2d + diff2d * 0.1f;

                Position3D = moveVector;
            }
        }

        private void CheckMouse()
        {

            float sensitivity = 0.6f;
            // Horizontal mouse movement scaled by the constant and 0.6 gives about 0.00147 radians
            // per pixel; the minus sign turns the view right when the mouse moves right, e.g. 10
            // pixels right gives about -0.0147.
            float deltaYaw = (-1.0f) * 0.0024543693f * (Mouse.GetState().X - prevMouseState.X) * sensitivity;
            Direction3D = Vector3.Transform(Direction3D, Matrix.CreateFromAxisAngle(Up, deltaYaw));
            currentYaw += deltaYaw;
            if (currentYaw > MathHelper.TwoPi)
                currentYaw /= MathHelper.TwoPi;

            float deltaPitch = 0.0024543693f * (Mouse.GetState().Y - prevMouseState.Y) * sensitivity;
            // Pitch is applied about the horizontal side axis only while the accumulated tilt
            // stays within plus or minus a quarter pi; a step that would cross the limit is
            // dropped whole.
            if (Math.Abs(currentPitch + deltaPitch) < totalPitch)
            {
                Direction3D = Vector3.Transform(Direction3D, Matrix.CreateFromAxisAngle(Vector3.Cross(Up, Direction3D), deltaPitch));
                currentPitch += deltaPitch;
            }

            // Recentring and then re-reading makes prevMouseState the centre, so the next call
            // sees only movement made since now.
            ResetMousePosition();

            prevMouseState = Mouse.GetState();
        }

        public override void Update(GameTime gameTime)
        {
            // Rebuilding here makes View follow any change to position or direction made since the
            // last frame.
            CreateLookAt();

            base.Update(gameTime);
        }

        private void CreateLookAt()
        {
            View = Matrix.CreateLookAt(Position3D, Position3D + Direction3D, Up);
        }
    }
}
