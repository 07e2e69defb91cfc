/*
 * Tracks a lit match as a start time in total-game-time milliseconds and derives the elapsed burn
 * time, a brightness and periodic hits from it. A match burns out 15000 ms after FireOn, and
 * callers see null from then on. Change events carry true when a match is lit or restored, and
 * false from TurnOff.
 */
using System;
using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    public class MatchLightState
    {
        public double? LightStartTime;
        public double? ElapsedTime;
        private double _lastHitTime = 0;

        private const double HitIntervall = 400;

        public delegate void MatchLightStateChangedHandler(object sender, bool isActive, EventArgs e);

        public event MatchLightStateChangedHandler OnMatchLightStateChanged;

        public double? ElapsedTimeSinceLightOn(GameTime time)
        {
            if (LightStartTime == null)
                return null;

            double timeSinceLightStarting = time.TotalGameTime.TotalMilliseconds - LightStartTime.Value;

            // Past the limit the start time is cleared without an event, and ElapsedTime keeps its
            // last value.
            if (timeSinceLightStarting > 15000)
            {
                LightStartTime = null;
                return null;
            }

            ElapsedTime = timeSinceLightStarting;

            return timeSinceLightStarting;
        }

        public void FireOn(GameTime time)
        {
            LightStartTime = time.TotalGameTime.TotalMilliseconds;
            RaiseFireEvent();
        }

        public void RaiseFireEvent()
        {
            if(OnMatchLightStateChanged != null) OnMatchLightStateChanged(this, true, null);
        }

        public float GetBrightness(GameTime time)
        {
            var timeSinceLightOn = (float?) ElapsedTimeSinceLightOn(time); 

            if (timeSinceLightOn == null)
            {
                TurnOff();
                return 0;
            }

            // From 1.0 at 0 ms down to 0.7 at 3000, then 0.7 until 9000 and 0.5 until 14000, then
            // from about 0.13 at 14000 toward about 0.07 at 15000.
            if (timeSinceLightOn < 3000)
                return (10000 - timeSinceLightOn.Value)/10000f;

            if (timeSinceLightOn < 9000)
                return 0.7F;

            if (timeSinceLightOn < 14000)
                return 0.5F;

            if (timeSinceLightOn < 15000)
                return (2000 - (timeSinceLightOn.Value - 14000))/(float) 15000;

            return 1;
        }

        public bool RequireHit(GameTime time)
        {
            if (ElapsedTimeSinceLightOn(time) == null)
                return false;
            
            // Hits start only after 10000 ms of burning. Frame times then accumulate, and true is
            // returned each time the sum exceeds 400 ms, about every 24 frames at 60 fps. The sum
            // is not reset when the match goes out.
            if (ElapsedTimeSinceLightOn(time) < 10000)
                return false;

            _lastHitTime += time.ElapsedGameTime.TotalMilliseconds;

            if (_lastHitTime > HitIntervall)
            {
                _lastHitTime = 0;
                return true;
            }

            return false;
        }

        public void TurnOff()
        {
            LightStartTime = null;
            
            if (OnMatchLightStateChanged != null) OnMatchLightStateChanged(this, false, null);
        }

        public bool IsOn()
        {
            return LightStartTime.HasValue && ElapsedTime.HasValue && ElapsedTime < 14000;
        }
    }
}
