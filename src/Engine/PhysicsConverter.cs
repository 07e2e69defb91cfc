/*
 * Converts between the game's pixels and physics units at 64 pixels per unit. ToPhysicsValue
 * divides and ToGameValue multiplies, so a 32-pixel tile becomes 0.5 and back.
 */
using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    /// <summary>
    /// Converts between screen pixels and the physics world's metres.
    /// </summary>
    public static class PhysicsConverter
    {
        private const float PixelsPerMeter = 64f;

        public static float ToPhysicsValue(float value)
        {
            return value / PixelsPerMeter;
        }

        public static Vector2 ToPhysicsValue(Vector2 value)
        {
            return value / PixelsPerMeter;
        }

        public static Vector2 ToGameValue(Vector2 value)
        {
            return value * PixelsPerMeter;
        }
    }
}
