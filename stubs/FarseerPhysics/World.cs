// Stand-in for Farseer Physics' World: the members LD27 calls, handing the work on to Aether.Physics2D.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        internal readonly nkast.Aether.Physics2D.Dynamics.World Inner;

        public World(Vector2 gravity)
        {
            Inner = new nkast.Aether.Physics2D.Dynamics.World(gravity);
        }

        public bool IsLocked
        {
            get { return Inner.IsLocked; }
        }

        public void Step(float dt)
        {
            Inner.Step(dt);
        }

        /// <summary>
        /// As in Farseer, the body leaves the world at the start of the next step, so it may be
        /// removed from inside a collision callback.
        /// </summary>
        public void RemoveBody(Body body)
        {
            Inner.RemoveAsync(body.Inner);
        }
    }
}
