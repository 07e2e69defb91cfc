/*
 * Callback type for game events, receiving the current frame's GameTime.
 */
using Microsoft.Xna.Framework;
namespace LD27.Engine.Events
{
    public delegate void GameEventHandler(GameTime time); 
}
