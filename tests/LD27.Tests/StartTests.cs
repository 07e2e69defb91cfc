/*
 * Clicks "start" on the title with the X pointer and checks that level_1 opens as the only page.
 * The character must be at (64, 64), and the HUD stick 100 px from the right edge.
 */
using System.Linq;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Xunit;

namespace LD27.Tests
{
    public class StartTests : IClassFixture<GameFixture>
    {
        private readonly GameFixture _game;

        public StartTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ClickingStartOpensTheFirstLevelWithTheCharacterAtItsStart()
        {
            int width = _game.Game.GraphicsDevice.Viewport.Width;
            int height = _game.Game.GraphicsDevice.Viewport.Height;
            // This is the same point TitlePageTests hovers to turn "start" red.
            GameFixture.MoveMouse((int)(width * 0.38f + 2), (int)(height * 0.545f + 2));
            GameFixture.LeftButton(true);
            // The press and the release come in separate frames, so the title sees a full click.
            _game.Frames(1);
            GameFixture.LeftButton(false);
            _game.Frames(1);

            var page = Assert.IsType<IngamePage>(_game.Game.PageManager.Pages.Single());
            Assert.Equal("level_1.tmx", page.World.LevelName);
            Assert.Equal(new Rectangle(64, 64, 32, 32), _game.Character.Bounds);
            Assert.Equal(new Rectangle(width - 100, 60, 44, 210), _game.World.HudMatchStick.Bounds);
        }
    }
}
