/*
 * Base for traps: a sensor body covering the trap's bounds reports contacts, and a contact with a
 * Cat1 fixture raises the trap and starts its animation. SupportMultiRaise decides the lifetime.
 * Single-raise traps detach their handler on the first hit and are removed from the world's Traps
 * when the animation ends. Multi-raise traps only stop animating and stay armed.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    public abstract class Trap : AnimatedPhysicsEntity
    {
        protected GameWorld GameWorld;
        protected abstract void RaiseTrap(GameWorld world);
        protected abstract bool SupportMultiRaise();

        protected override Body LoadPhysicsBody()
        {
            // The position is the rectangle centre: bounds at (128, 64) sized 64 by 64 give the
            // physics equivalent of (160, 96).
            var result = BodyFactory.CreateRectangle(World, PhysicsConverter.ToPhysicsValue(Bounds.Width), PhysicsConverter.ToPhysicsValue(Bounds.Height), 1f,
                                               new Vector2(PhysicsConverter.ToPhysicsValue(Bounds.X) + PhysicsConverter.ToPhysicsValue(Bounds.Width)/2f,
                                               PhysicsConverter.ToPhysicsValue(Bounds.Y) + PhysicsConverter.ToPhysicsValue(Bounds.Height) / 2f));
            // As a sensor, the body detects overlap without pushing the character.
            result.IsSensor = true;
            return result;
        }

        private bool body_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (fixtureB.CollisionCategories == Category.Cat1)
            {

                if (!SupportMultiRaise())
                {
                    fixtureA.Body.OnCollision -= body_OnCollision;
                }

                RaiseTrap(GameWorld);
                Playing = true;
            }
            return true;
        }

        protected override void OnAnimationCompleted()
        {
            if(!SupportMultiRaise())
                GameWorld.Traps.RemoveEntity(this);
            else
            {
                Playing = false;
            }
        }

        public override void Init(GameWorld world)
        {
            base.Init(world);
            GameWorld = world;
            // Body must exist once base.Init returns, since the handler attaches to it here.
            Body.OnCollision += body_OnCollision;
        }

        public override void Unload()
        {
            if (SupportMultiRaise())
            {
                Body.OnCollision -= body_OnCollision;
            }
            base.Unload();
        }
    }
}
