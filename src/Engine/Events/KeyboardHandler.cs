/*
 * Polls the keyboard once per update and hands that single snapshot to every registered key
 * trigger, so all triggers see the same key state in a frame. GetTrigger creates and registers
 * triggers, and RemoveTrigger drops them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LD27.Engine.Events
{
    public class KeyboardHandler
    {
        private readonly List<KeyTrigger> _trigger = new List<KeyTrigger>();

        public void UpdateKeyTrigger(GameTime time)
        {
            KeyboardState state = Keyboard.GetState();

            foreach (KeyTrigger singleTrigger in _trigger)
            {
                singleTrigger.Update(state, time);
            }
        }

        public Trigger GetTrigger(Keys key)
        {
            var trigger = new KeyTrigger(this) { AssignedKey = key };
            _trigger.Add(trigger);

            return trigger;
        }

        public void RemoveTrigger(KeyTrigger keyTrigger)
        {
            _trigger.Remove(keyTrigger);
        }
    }
}
