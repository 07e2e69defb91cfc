/*
 * Starts the built game as its own process and clicks the title's "exit" with the real X pointer
 * through xdotool until the process ends. It then checks that the exit code is 0. Run returns
 * xdotool's trimmed output, which for getdisplaygeometry is "width height".
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace LD27.Tests
{
    public class ExitTests
    {
        [Fact]
        public void ClickingExitOnTheTitleEndsTheProgram()
        {
            string[] display = Run("getdisplaygeometry").Split(' ');
            // The click lands 5 px inside the point at 0.38 of the width and 0.61 of the height; a
            // 1920x1080 display gives (734, 663).
            int x = (int)(int.Parse(display[0]) * 0.38f) + 5;
            int y = (int)(int.Parse(display[1]) * 0.61f) + 5;
            using (var game = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "LD27")) { UseShellExecute = false }))
            {
                // Clicks "exit" until the title, once shown, reads the click.
                bool exited = false;
                // There are at most 60 tries, each a 0.3 s press and a 0.7 s wait, so a game that
                // never exits fails in about a minute.
                for (int i = 0; i < 60 && !exited; i++)
                {
                    Run("mousemove " + x + " " + y + " mousedown 1 sleep 0.3 mouseup 1");
                    exited = game.WaitForExit(700);
                }
                // Killing the game keeps a failed run from leaving a full-screen window open for
                // later tests.
                if (!exited)
                    game.Kill();
                Assert.True(exited);
                Assert.Equal(0, game.ExitCode);
            }
        }

        private static string Run(string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }
    }
}
