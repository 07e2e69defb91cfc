using LD27.Engine.PageManager;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27
{
    /// <summary>
    /// The game: full screen, its pages run by the page manager, starting on the title page.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;

        public GamePageManager PageManager { get; private set; }

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            PageManager = new GamePageManager(this);
            Components.Add(PageManager);

            base.Initialize();

            PageManager.AddPage(new TitlePage(Content, this), false);

            // Going full screen raises ClientSizeChanged, where the title page sizes its targets.
            graphics.IsFullScreen = true;
            graphics.ApplyChanges();
        }
    }
}
