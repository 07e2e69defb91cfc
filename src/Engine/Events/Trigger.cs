using Microsoft.Xna.Framework;

namespace LD27.Engine.Events
{
    /// <summary>
    /// Something that fires Triggered when its condition is met.
    /// </summary>
    public class Trigger
    {
        public event GameEventHandler Triggered;

        protected void RaiseTriggered(GameTime time)
        {
            if (Triggered != null) Triggered(time);
        }
    }
}
