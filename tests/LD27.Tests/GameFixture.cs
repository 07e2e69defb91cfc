using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using LD27;
using LD27.Engine;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// One game window at a time: every class that starts a game runs alone.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LD27.Tests
{
    /// <summary>
    /// Starts the game as Program does (its first frame: full screen, title page), then runs its
    /// page manager frame by frame on a test clock. The mouse is the X server's, moved with
    /// xdotool; the keyboard is MonoGame's, set as its SDL event loop would set it.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private TimeSpan _total = TimeSpan.FromSeconds(1);

        public Game1 Game { get; private set; }

        public GameFixture()
        {
            Game = new Game1();
            Game.RunOneFrame();
        }

        public GameWorld World
        {
            get { return Game.PageManager.Pages.OfType<IngamePage>().Last().World; }
        }

        public Character Character
        {
            get { return World.CharacterNode.Character; }
        }

        public GameTime Frames(int count, double milliseconds = 20, bool draw = false)
        {
            var time = new GameTime();
            for (int i = 0; i < count; i++)
            {
                _total += TimeSpan.FromMilliseconds(milliseconds);
                time = new GameTime(_total, TimeSpan.FromMilliseconds(milliseconds));
                Game.PageManager.Update(time);
                if (draw)
                    Game.PageManager.Draw(time);
            }
            return time;
        }

        public Color[] Screen()
        {
            var pixels = new Color[Game.GraphicsDevice.PresentationParameters.BackBufferWidth * Game.GraphicsDevice.PresentationParameters.BackBufferHeight];
            Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels;
        }

        public Color Pixel(Color[] screen, int x, int y)
        {
            return screen[y * Game.GraphicsDevice.PresentationParameters.BackBufferWidth + x];
        }

        /// <summary>
        /// Holds the keys down for the given frames, then lets them go for one frame.
        /// </summary>
        public void Hold(int frames, params Keys[] keys)
        {
            SetKeys(keys);
            Frames(frames);
            SetKeys();
            Frames(1);
        }

        /// <summary>
        /// Holds the keys down until done is true, at most 30 s.
        /// </summary>
        public void HoldUntil(Func<bool> done, params Keys[] keys)
        {
            SetKeys(keys);
            for (int i = 0; i < 1500 && !done(); i++)
                Frames(1);
            SetKeys();
            Frames(1);
            Assert.True(done());
        }

        public static void SetKeys(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { keys.ToList() });
        }

        /// <summary>
        /// Moves the X pointer there; warping through MonoGame also has SDL read the pointer anew.
        /// </summary>
        public static void MoveMouse(int x, int y)
        {
            Mouse.SetPosition(x, y);
        }

        /// <summary>
        /// Presses or releases the left button at the pointer, as a person would with the mouse.
        /// </summary>
        public static void LeftButton(bool pressed)
        {
            using (var process = Process.Start(new ProcessStartInfo("xdotool", (pressed ? "mousedown" : "mouseup") + " 1") { UseShellExecute = false }))
                process.WaitForExit();
            MouseState state = Mouse.GetState();
            Mouse.SetPosition(state.X, state.Y);
        }

        /// <summary>
        /// Opens a level as the title's "start" does, with nothing saved from earlier levels.
        /// </summary>
        public void StartLevel()
        {
            LD27.Engine.LevelState.LevelState.SavedStates.Clear();
            LD27.Engine.LevelState.CharacterState.CurrentCharacterState = null;
            Game.PageManager.AddPage(new IngamePage("level_1.tmx", null), true);
            Frames(1);
        }

        public void Dispose()
        {
            SetKeys();
            Game.Dispose();
        }
    }
}
