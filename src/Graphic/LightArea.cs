using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Graphic
{
    /// <summary>
    /// A square around a light: shadow casters are drawn into its render target, which
    /// ShadowmapResolver then replaces with the resolved light.
    /// </summary>
    public class LightArea
    {
        private readonly GraphicsDevice _graphicsDevice;

        public RenderTarget2D RenderTarget { get; private set; }
        public Vector2 LightPosition { get; set; }
        public Vector2 LightAreaSize { get; private set; }

        /// <summary>
        /// The light's strength, from 0 (nothing lit) to 1.
        /// </summary>
        public float Power { get; set; }

        public LightArea(GraphicsDevice graphicsDevice, ShadowmapSize size)
        {
            _graphicsDevice = graphicsDevice;
            // Size128 is 6, so the side is 2 << 6 = 128 pixels.
            int side = 2 << (int)size;
            LightAreaSize = new Vector2(side, side);
            RenderTarget = new RenderTarget2D(graphicsDevice, side, side);
            Power = 1f;
        }

        /// <summary>
        /// Casters are then drawn relative to the area's top left corner,
        /// LightPosition - LightAreaSize / 2.
        /// </summary>
        public void BeginDrawingShadowCasters()
        {
            _graphicsDevice.SetRenderTarget(RenderTarget);
            _graphicsDevice.Clear(Color.Transparent);
        }

        public void EndDrawingShadowCasters()
        {
            _graphicsDevice.SetRenderTarget(null);
        }
    }
}
