/*
 * Holds private fields for a matchstick light area, its position, a shadow map resolver, a shadow
 * render target and a quad renderer, and declares nothing else.
 */
using FarseerPhysics.Dynamics;
using LD27.Graphic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    class LightNode
    {
        private LightArea _matchstickLight;
        private Vector2 _matchstrickLightPosition;
        private ShadowmapResolver _shadowmapResolver;
        private RenderTarget2D _screenShadows;
        private QuadRenderComponent _quadRenderComponent;
    }
}
