/*
 * Page whose four lifecycle overrides are all empty, so initializing, unloading, updating or
 * drawing it changes no state and renders nothing of its own.
 */
using LD27.Engine.PageManager;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LD27.Engine;
using LD27.Graphic;

namespace LD27.Pages
{
    public class MainPage : ApplicationPage
    {

        public override void Initialize()
        {
        }

        public override void UnloadPage()
        {
        }

        public override void Draw(GameTime gameTime)
        {
        }

        public override void Update(GameTime gameTime)
        {
        }
    }
}
