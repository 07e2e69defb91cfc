// Stand-in for Farseer Physics' BodyFactory: the rectangles and the circle LD27 creates, built by Aether.Physics2D.
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        /// <summary>
        /// A static body at position (its centre) holding one width x height rectangle.
        /// </summary>
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            var body = new Body(world);
            body.Inner.Position = position;
            body.Inner.CreateRectangle(width, height, density, Vector2.Zero);
            return body;
        }

        /// <summary>
        /// A static body at position (its centre) holding one circle.
        /// </summary>
        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            var body = new Body(world);
            body.Inner.Position = position;
            body.Inner.CreateCircle(radius, density, Vector2.Zero);
            return body;
        }
    }
}
