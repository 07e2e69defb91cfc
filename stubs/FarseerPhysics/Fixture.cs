// Stand-in for Farseer Physics' Fixture and Category: the members LD27 calls, read from Aether.Physics2D.
using System;

namespace FarseerPhysics.Dynamics
{
    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1
    }

    public class Fixture
    {
        private readonly nkast.Aether.Physics2D.Dynamics.Fixture _inner;

        internal Fixture(nkast.Aether.Physics2D.Dynamics.Fixture inner)
        {
            _inner = inner;
        }

        public Body Body
        {
            get { return (Body)_inner.Body.Tag; }
        }

        public Category CollisionCategories
        {
            get { return (Category)_inner.CollisionCategories; }
        }
    }
}
