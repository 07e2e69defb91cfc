using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LD27.Engine.Events
{
    /// <summary>
    /// Fires once each time AssignedKey goes down; holding the key does not fire it again.
    /// </summary>
    public class KeyTrigger : Trigger
    {
        private bool _wasDown;

        public Keys AssignedKey { get; set; }

        public KeyTrigger(KeyboardHandler keyboardHandler)
        {
        }

        public void Update(KeyboardState state, GameTime time)
        {
            bool isDown = state.IsKeyDown(AssignedKey);
            if (isDown && !_wasDown)
                RaiseTriggered(time);
            _wasDown = isDown;
        }
    }
}
