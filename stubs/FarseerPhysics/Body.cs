// Stand-in for Farseer Physics' Body: the members LD27 calls, handing the work on to Aether.Physics2D.
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class Body
    {
        internal readonly nkast.Aether.Physics2D.Dynamics.Body Inner;
        private OnCollisionEventHandler _onCollision;

        public Body(World world)
        {
            Inner = world.Inner.CreateBody();
            Inner.Tag = this;
            // In this stub the callback gets a new empty Contact and new Fixture wrappers on every
            // call, unlike Farseer, which passes the live contact and the body's own fixtures.
            Inner.OnCollision += (sender, other, contact) =>
                _onCollision == null || _onCollision(new Fixture(sender), new Fixture(other), new Contact());
        }

        public event OnCollisionEventHandler OnCollision
        {
            add { _onCollision += value; }
            remove { _onCollision -= value; }
        }

        public Vector2 Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public Vector2 LinearVelocity
        {
            get { return Inner.LinearVelocity; }
            set { Inner.LinearVelocity = value; }
        }

        public BodyType BodyType
        {
            get { return (BodyType)Inner.BodyType; }
            set { Inner.BodyType = (nkast.Aether.Physics2D.Dynamics.BodyType)value; }
        }

        public bool FixedRotation
        {
            get { return Inner.FixedRotation; }
            set { Inner.FixedRotation = value; }
        }

        public bool IsSensor
        {
            get { return Inner.FixtureList.Count > 0 && Inner.FixtureList[0].IsSensor; }
            set
            {
                foreach (var fixture in Inner.FixtureList)
                    fixture.IsSensor = value;
            }
        }
    }
}
