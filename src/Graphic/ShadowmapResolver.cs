using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Graphic
{
    /// <summary>
    /// Turns a light area's shadow casters into its light. No effect can be built for this game,
    /// so the light is computed on the CPU at ResolveSize x ResolveSize and stretched over the area:
    /// along each ray from the centre the first caster ends the light, and the light fades from
    /// full at the centre to none at the area's edge.
    /// </summary>
    public class ShadowmapResolver
    {
        private const int ResolveSize = 256;
        private const int RayCount = 1024;

        private readonly GraphicsDevice _graphicsDevice;
        private readonly QuadRenderComponent _quadRender;

        private RenderTarget2D _casterMap;
        private Texture2D _lightMap;
        private readonly Color[] _casters = new Color[ResolveSize * ResolveSize];
        private readonly Color[] _light = new Color[ResolveSize * ResolveSize];
        private readonly float[] _rayLength = new float[RayCount];

        public ShadowmapResolver(GraphicsDevice graphicsDevice, QuadRenderComponent quadRender, ShadowmapSize maxShadowmapSize, ShadowmapSize maxDepthBufferSize)
        {
            _graphicsDevice = graphicsDevice;
            _quadRender = quadRender;
        }

        public void LoadContent(ContentManager content)
        {
            _casterMap = new RenderTarget2D(_graphicsDevice, ResolveSize, ResolveSize);
            _lightMap = new Texture2D(_graphicsDevice, ResolveSize, ResolveSize);
        }

        /// <summary>
        /// The light sits at the centre of the casters texture; result may be that same texture.
        /// </summary>
        public void ResolveShadows(Texture2D shadowCastersTexture, RenderTarget2D result, Vector2 lightPosition)
        {
            _graphicsDevice.SetRenderTarget(_casterMap);
            _graphicsDevice.Clear(Color.Transparent);
            _quadRender.Render(shadowCastersTexture, new Rectangle(0, 0, ResolveSize, ResolveSize));
            _graphicsDevice.SetRenderTarget(null);
            _casterMap.GetData(_casters);

            float radius = ResolveSize / 2f;
            for (int ray = 0; ray < RayCount; ray++)
            {
                double angle = ray * MathHelper.TwoPi / RayCount;
                float dx = (float)Math.Cos(angle);
                float dy = (float)Math.Sin(angle);
                int length = 0;
                while (length < radius && _casters[(int)(radius + dy * length) * ResolveSize + (int)(radius + dx * length)].A == 0)
                    length++;
                _rayLength[ray] = length;
            }

            for (int y = 0; y < ResolveSize; y++)
            {
                for (int x = 0; x < ResolveSize; x++)
                {
                    float offsetX = x + 0.5f - radius;
                    float offsetY = y + 0.5f - radius;
                    float distance = (float)Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
                    double angle = Math.Atan2(offsetY, offsetX);
                    int ray = (int)Math.Round((angle < 0 ? angle + MathHelper.TwoPi : angle) * RayCount / MathHelper.TwoPi) % RayCount;
                    float brightness = distance < _rayLength[ray] ? 1f - distance / radius : 0f;
                    _light[y * ResolveSize + x] = new Color(brightness, brightness, brightness);
                }
            }
            _lightMap.SetData(_light);

            _graphicsDevice.SetRenderTarget(result);
            _graphicsDevice.Clear(Color.Transparent);
            _quadRender.Render(_lightMap, new Rectangle(0, 0, result.Width, result.Height));
            _graphicsDevice.SetRenderTarget(null);
        }
    }
}
