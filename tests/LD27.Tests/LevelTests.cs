/*
 * Plays level_1.tmx through the shared GameFixture by holding keys over 20 ms test frames, then
 * reads the character, the world and the page stack. The tests cover walls, lighting and burning a
 * match, pickups, traps, popups, ladders and the level exit. All tests share one game window, and
 * xUnit builds a new LevelTests for each test. Each test therefore passes through the constructor,
 * which reopens the level with no saved level or character state.
 */
using System.Linq;
using LD27.Engine;
using LD27.Engine.PageManager;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LD27.Tests
{
    public class LevelTests : IClassFixture<GameFixture>
    {
        private readonly GameFixture _game;

        public LevelTests(GameFixture game)
        {
            _game = game;
            // This runs before every test, so no test sees another's pickups, traps or burning
            // match.
            _game.StartLevel();
        }

        [Fact]
        public void ArrowKeysMoveTheCharacterAndWallsStopIt()
        {
            _game.Hold(20, Keys.Right);
            // Hold runs 20 frames with the key down plus one release frame. From the start at x
            // 64, this range allows 50 to 62 px of travel.
            Assert.InRange(_game.Character.Bounds.X, 114, 126);

            // The wall tiles fill x 0..32 and y 0..32.
            _game.Hold(60, Keys.Left, Keys.Up);
            // After 60 frames up and left, both edges rest on the 32 px wall tiles; the range
            // allows a pixel either way.
            Assert.InRange(_game.Character.Bounds.X, 31, 33);
            Assert.InRange(_game.Character.Bounds.Y, 31, 33);

            // Sliding along the left wall's tiles down to the bottom wall, at y 544.
            _game.Hold(220, Keys.Down);
            Assert.InRange(_game.Character.Bounds.X, 31, 33);
            // Holding down slides the character along the wall tiles without catching, so x stays
            // at the wall and only the bottom moves.
            Assert.InRange(_game.Character.Bounds.Bottom, 543, 545);
        }

        [Fact]
        public void SpaceLightsAMatchThatBurnsDownDimsHurtsAndGoesOut()
        {
            Character character = _game.Character;
            var stick = _game.World.HudMatchStick;
            _game.Hold(1, Keys.Space);
            // The character begins with one match, so lighting it leaves none.
            Assert.Equal(0, character.Matches);

            // Screen(1000) runs 49 frames and draws a 50th. With Hold's release frame, this draw
            // comes 1.02 s after the match lit.
            Color[] screen = Screen(1000);
            Color lit = _game.Pixel(screen, 200, 80);
            Assert.True(lit.R > 20, "near the character: " + lit);
            Assert.True(_game.Pixel(screen, 300, 80).R < 5, "in the wall's shadow");
            Assert.True(_game.Pixel(screen, 200, 500).R < 5, "out of the light's reach");

            // At 5 s the stick has burned 5 * 14 px from its top, and the flame sits 40 px above the burn line.
            Color dimmer = _game.Pixel(Screen(3980), 200, 80);
            Assert.True(dimmer.R < lit.R, lit + " then " + dimmer);
            // The stick is 210 px tall: the unburned 140 px start 70 px below its top, and the
            // burned 70 px fill the top.
            Assert.Equal(new Rectangle(stick.Bounds.X, stick.Bounds.Y + 70, 44, 140), stick.MatchStickEntity.Bounds);
            Assert.Equal(new Rectangle(stick.Bounds.X, stick.Bounds.Y, 44, 70), stick.MatchStickBurnedEntity.Bounds);
            Assert.Equal(stick.Bounds.Y + 70 - 40, stick.MatchStickFireEntity.Bounds.Y);

            _game.Frames(240);
            // 240 more frames bring the match to 9.8 s, still before it starts to hurt.
            Assert.Equal(100f, character.Health);
            _game.Frames(100);
            // 100 more frames reach 11.8 s, past the 10 s mark where the burn starts costing
            // health.
            Assert.True(character.Health < 100f);

            // 200 drawn frames reach 15.8 s, after the match goes out at 15 s. The last frame is
            // drawn so the screen can be read.
            _game.Frames(200, draw: true);
            float health = character.Health;
            Assert.Null(character.MatchLightState.LightStartTime);
            Assert.True(_game.Pixel(_game.Screen(), 200, 80).R < 5, "the match is out");
            _game.Frames(100);
            // Two more seconds with the match out cost no health.
            Assert.Equal(health, character.Health);
        }

        [Fact]
        public void SpaceWithNoMatchLeftDoesNothing()
        {
            _game.Hold(1, Keys.Space);
            // 800 frames are 16 s, so the only match has burned out before the second Space.
            _game.Frames(800);
            _game.Hold(1, Keys.Space);
            Assert.Equal(0, _game.Character.Matches);
            Assert.Null(_game.Character.MatchLightState.LightStartTime);
        }

        [Fact]
        public void SteppingOnAMatchAddsOneAndRemovesIt()
        {
            _game.HoldUntil(() => _game.Character.Matches == 2, Keys.Down);
            // The picked-up match leaves World.Matches, and that list ends empty.
            Assert.Empty(_game.World.Matches.Entities);
        }

        [Fact]
        public void AStingTrapHurtsOnceAnimatesAndLeaves()
        {
            _game.HoldUntil(() => _game.Character.Health < 100f, Keys.Down);
            // A sting trap costs 25 of the 100 health.
            Assert.Equal(75f, _game.Character.Health);
            Assert.Contains(_game.World.Traps.Entities, o => o is StingTrap);

            _game.Frames(20);
            Assert.Contains(_game.World.Traps.Entities, o => o is StingTrap);
            _game.Frames(30);
            // The trap stays for 20 frames (400 ms) and is gone by 50 frames (1 s), once its
            // animation is over.
            Assert.DoesNotContain(_game.World.Traps.Entities, o => o is StingTrap);
            _game.HoldUntil(() => _game.Character.Bounds.Y > 400, Keys.Down);
            // With the trap removed, walking on past y 400 costs nothing more.
            Assert.Equal(75f, _game.Character.Health);
        }

        [Fact]
        public void ATextPopupOpensOverTheLevelOnceAndEnterClosesIt()
        {
            _game.HoldUntil(() => _game.Game.PageManager.Pages.Last() is TextPopupPage, Keys.Right);
            var popup = (TextPopupPage)_game.Game.PageManager.Pages.Last();
            // The text holds a literal backslash and n, not a line break.
            Assert.Equal("A match burns for ten seconds.\\nThen it burns you.", popup.Text);
            // The level beneath the popup is inactive while the popup is open.
            Assert.Equal(PageState.Inactive, _game.Game.PageManager.Pages.First().State);
            _game.Frames(1, draw: true);

            _game.Hold(1, Keys.Enter);
            Assert.IsType<IngamePage>(_game.Game.PageManager.Pages.Single());
            Assert.Equal(PageState.Active, _game.Game.PageManager.Pages.Single().State);

            _game.Hold(20, Keys.Left);
            _game.Hold(40, Keys.Right);
            // Walking off the popup's trigger and back onto it does not open a second popup.
            Assert.Single(_game.Game.PageManager.Pages);
        }

        [Fact]
        public void ALadderCarriesTheCharacterToItsMapAndBackToTheLevelAsItWasLeft()
        {
            _game.HoldUntil(() => _game.Character.Bounds.Y > 430, Keys.Down);
            _game.HoldUntil(() => _game.Character.Bounds.X > 390, Keys.Right);
            // The way down passes the match and the trap, leaving 2 matches and 75 health.
            // Lighting a match here leaves 1 match and a start time to follow across levels.
            _game.Hold(1, Keys.Space);
            double? lightStart = _game.Character.MatchLightState.LightStartTime;
            _game.HoldUntil(() => LevelName() == "level_2.tmx", Keys.Up);

            // The start point is (64, 192); the key is let go a frame after the level opens.
            Assert.Equal(64, _game.Character.Bounds.X);
            // The Up key is still held for one frame after level_2 opens, so the character may
            // have moved up to 6 px from 192.
            Assert.InRange(_game.Character.Bounds.Y, 186, 192);
            Assert.Equal(75f, _game.Character.Health);
            Assert.Equal(1, _game.Character.Matches);
            // The burning match keeps its start time across levels.
            Assert.Equal(lightStart, _game.Character.MatchLightState.LightStartTime);

            _game.HoldUntil(() => LevelName() == "level_1.tmx", Keys.Down);
            Assert.Equal(384, _game.Character.Bounds.X);
            Assert.InRange(_game.Character.Bounds.Y, 192, 198);
            Assert.Empty(_game.World.Matches.Entities);
            Assert.DoesNotContain(_game.World.Traps.Entities, o => o is StingTrap);
            // level_1 returns as it was left: the match and the sting trap stay gone, and the
            // popup trigger remains.
            Assert.Contains(_game.World.Traps.Entities, o => o is TextPopupEntity);
        }

        [Fact]
        public void TheExitOpensTheEndPageAgainAfterLeavingAndContinueLoadsTheNextLevel()
        {
            _game.HoldUntil(() => _game.Character.Bounds.Y > 430, Keys.Down);
            _game.HoldUntil(() => _game.Game.PageManager.Pages.Last() is LevelEndPage, Keys.Right);
            Assert.Equal(PageState.Inactive, _game.Game.PageManager.Pages.First().State);

            _game.Hold(1, Keys.Enter);
            Assert.IsType<IngamePage>(_game.Game.PageManager.Pages.Single());
            // Unlike the popup, walking away from the exit and back opens the end page again.
            _game.Hold(20, Keys.Left);
            _game.HoldUntil(() => _game.Game.PageManager.Pages.Last() is LevelEndPage, Keys.Right);

            // On the end page, (100, 70) is where this test expects "continue". The press and the
            // release come in separate frames, so the page sees a full click.
            GameFixture.MoveMouse(100, 70);
            GameFixture.LeftButton(true);
            _game.Frames(1);
            GameFixture.LeftButton(false);
            _game.Frames(1);
            Assert.Equal("level_2.tmx", Assert.IsType<IngamePage>(_game.Game.PageManager.Pages.Single()).World.LevelName);
        }

        /// <summary>
        /// The level shown; null in the frame between a ladder and the level it opens.
        /// </summary>
        private string LevelName()
        {
            // LastOrDefault gives null while no IngamePage is on the stack.
            var page = _game.Game.PageManager.Pages.OfType<IngamePage>().LastOrDefault();
            return page == null ? null : page.World.LevelName;
        }

        /// <summary>
        /// Runs the level for the given milliseconds and draws its last frame.
        /// </summary>
        private Color[] Screen(int milliseconds)
        {
            // With 20 ms frames, 1000 ms gives 49 undrawn frames and one drawn frame. Values that
            // are not multiples of 20 are cut down to whole frames.
            _game.Frames(milliseconds / 20 - 1);
            _game.Frames(1, draw: true);
            return _game.Screen();
        }
    }
}
