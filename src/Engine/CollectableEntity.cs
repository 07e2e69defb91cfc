/*
 * Gives each pickup a sensor body the size of its Bounds, centred on them, in the level's physics
 * world. When a fixture whose categories equal Category.Cat1 touches it, the subclass reports the
 * pickup and then removes itself.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    /// <summary>
    /// A pickup: when the character (a Cat1 fixture) touches it, it is collected and removed.
    /// </summary>
    public abstract class CollectableEntity : Entity
    {
        private World _world;
        private Body _body;

        protected abstract void RaiseCollection();
        protected abstract void RemoveEntity();

        public override void Init(GameWorld world)
        {
            _world = world.PhysicsWorld;
            _body = BodyFactory.CreateRectangle(_world, PhysicsConverter.ToPhysicsValue(Bounds.Width), PhysicsConverter.ToPhysicsValue(Bounds.Height), 1f,
                                                PhysicsConverter.ToPhysicsValue(Bounds.Center.ToVector2()));
            _body.IsSensor = true;
            _body.OnCollision += body_OnCollision;
        }

        private bool body_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // The comparison is exact equality, so a fixture in Cat1 plus other categories does
            // not count.
            if (fixtureB.CollisionCategories == Category.Cat1)
            {
                RaiseCollection();
                RemoveEntity();
            }
            return true;
        }

        public override void Unload()
        {
            // Relies on Init having run, since _world and _body are only set there.
            _world.RemoveBody(_body);
        }
    }
}
