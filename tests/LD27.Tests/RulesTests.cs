/*
 * Checks KeyTrigger and MatchLightState directly on hand-built GameTime values, with no window. At
 * sets the total time to the given moment and the elapsed time to 20 ms unless told otherwise.
 */
using System;
using LD27.Engine;
using LD27.Engine.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LD27.Tests
{
    public class RulesTests
    {
        private static GameTime At(double milliseconds, double elapsed = 20)
        {
            return new GameTime(TimeSpan.FromMilliseconds(milliseconds), TimeSpan.FromMilliseconds(elapsed));
        }

        [Fact]
        public void AKeyTriggerFiresOncePerPressNotWhileHeld()
        {
            var trigger = new KeyTrigger(new KeyboardHandler()) { AssignedKey = Keys.Space };
            int fired = 0;
            trigger.Triggered += time => fired++;

            var down = new KeyboardState(Keys.Space);
            trigger.Update(down, At(0));
            trigger.Update(down, At(20));
            Assert.Equal(1, fired);

            // A state with only Enter down counts as Space being let go, so the next Space press
            // fires again.
            trigger.Update(new KeyboardState(Keys.Enter), At(40));
            trigger.Update(down, At(60));
            Assert.Equal(2, fired);
        }

        [Fact]
        public void TheMatchDimsByStagesHurtsEvery400MsFrom10SecondsAndGoesOutAfter15()
        {
            var light = new MatchLightState();
            bool? lastReported = null;
            light.OnMatchLightStateChanged += (sender, isActive, e) => lastReported = isActive;
            light.FireOn(At(1000));
            Assert.True(lastReported);

            // With the match lit at 1 s, brightness is 0.9 after 1 s, 0.7 after 8 s and 0.5 after
            // 13 s.
            Assert.Equal(0.9f, light.GetBrightness(At(2000)), 3);
            Assert.Equal(0.7f, light.GetBrightness(At(9000)));
            Assert.Equal(0.5f, light.GetBrightness(At(14000)));
            // A 500 ms frame ending 9.9 s after lighting gives no hit, and one ending 10.1 s after
            // gives a hit. A frame 20 ms later gives none, since 400 ms have not passed.
            Assert.False(light.RequireHit(At(10900, 500)));
            Assert.True(light.RequireHit(At(11100, 500)));
            Assert.False(light.RequireHit(At(11120)));

            // At 15.1 s the light is at zero and reports itself inactive, and no more hits follow.
            Assert.Equal(0f, light.GetBrightness(At(16100)));
            Assert.False(lastReported);
            Assert.False(light.RequireHit(At(16200, 500)));
        }
    }
}
