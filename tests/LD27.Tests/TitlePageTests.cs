/*
 * Checks the title page in the shared game window by reading the back buffer. It tests the
 * full-screen first frame, the flame and light drawn at the mouse, and the red hover on "start"
 * and "exit". These tests share one game, and the hover test also runs against a second title
 * page.
 */
using System.Linq;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace LD27.Tests
{
    public class TitlePageTests : IClassFixture<GameFixture>
    {
        private readonly GameFixture _game;

        public TitlePageTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void StartsFullScreenOnTheTitleWithTheFlameAndLightAtTheMouse()
        {
            DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            Assert.True(_game.Game.GraphicsDevice.PresentationParameters.IsFullScreen);
            Assert.Equal(new Rectangle(0, 0, display.Width, display.Height), _game.Game.Window.ClientBounds);
            Assert.IsType<TitlePage>(_game.Game.PageManager.Pages.Single());

            GameFixture.MoveMouse(200, 200);
            _game.Frames(1, draw: true);
            Color[] screen = _game.Screen();

            // The flame is drawn at the mouse, over the light.
            Assert.Equal(new Color(255, 144, 32), _game.Pixel(screen, 230, 230));
            // The light glows around the flame and fades with distance.
            Color near = _game.Pixel(screen, 300, 230);
            Color far = _game.Pixel(screen, 900, 700);
            // 100 px right of the flame, the red is above 60 and more than 40 above a point far
            // from the mouse.
            Assert.True(near.R > 60 && near.R > far.R + 40, near + " " + far);
        }

        [Fact]
        public void HoveringStartOrExitTurnsItRed()
        {
            int width = _game.Game.GraphicsDevice.Viewport.Width;
            int height = _game.Game.GraphicsDevice.Viewport.Height;
            // "start" is drawn at (0.408, 0.545) of the screen and hovered at (0.38, 0.545);
            // the flame at the mouse covers the text's left part, so its right end is read.
            var startText = new Rectangle((int)(width * 0.408f) + 40, (int)(height * 0.545f), 25, 30);
            // "exit" is drawn at (0.42, 0.61) and hovered at (0.38, 0.61). Its right end is read
            // for the same reason as "start".
            var exitText = new Rectangle((int)(width * 0.42f) + 40, (int)(height * 0.61f), 20, 30);

            GameFixture.MoveMouse((int)(width * 0.38f + 2), (int)(height * 0.545f + 2));
            _game.Frames(1, draw: true);
            // Under the hover, "start" keeps no green among its bright red pixels, while "exit"
            // stays white.
            Assert.True(MostGreen(startText) < 40);
            Assert.True(MostGreen(exitText) > 150);

            GameFixture.MoveMouse((int)(width * 0.38f + 2), (int)(height * 0.61f + 2));
            _game.Frames(1, draw: true);
            Assert.True(MostGreen(startText) > 150);
            Assert.True(MostGreen(exitText) < 40);
        }

        [Fact]
        public void ATitlePageShownWithoutAResizeHoversToo()
        {
            // This page is pushed onto the stack without a resize; the hover check is then
            // repeated against it.
            _game.Game.PageManager.AddPage(new TitlePage(_game.Game.Content, _game.Game), true);
            HoveringStartOrExitTurnsItRed();
        }

        /// <summary>
        /// White text keeps its green; red text has none.
        /// </summary>
        private int MostGreen(Rectangle area)
        {
            Color[] screen = _game.Screen();
            int most = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                {
                    Color pixel = _game.Pixel(screen, x, y);
                    // Only pixels with red above 150 count, so the dark background is skipped. An
                    // area with no such pixel gives 0.
                    if (pixel.R > 150)
                        most = System.Math.Max(most, (int)pixel.G);
                }
            return most;
        }
    }
}
