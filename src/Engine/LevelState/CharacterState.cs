/*
 * Snapshots the character's health, match count, optional position and match burn times from a
 * GameWorld and writes them back into another. LevelState.SaveState keeps the latest snapshot in
 * the static CurrentCharacterState.
 */
using System;
using Microsoft.Xna.Framework;

namespace LD27.Engine.LevelState
{
    public class CharacterState
    {
        public static CharacterState CurrentCharacterState = null;

        public float Health { get; set; }
        public int Matches { get; set; }

        public Vector2? Position { get; set; }
        public double? LightStartTime { get; set; }
        public double? ElapsedMatchTime { get; set; }

        public static CharacterState SaveState(GameWorld world, bool saveCharacterPosition)
        {
            var state = new CharacterState();
            state.Health = world.CharacterNode.Character.Health;
            state.Matches = world.CharacterNode.Character.Matches;
            // Converted from physics to game units here and back in ApplyState. Null means the
            // position was not saved.
            state.Position = !saveCharacterPosition ? (Vector2?) null : PhysicsConverter.ToGameValue(world.CharacterNode.Character.Body.Position);

            // Both values are total-game-time milliseconds, so a restored match keeps burning
            // against the same clock, time spent away included.
            state.LightStartTime = world.CharacterNode.Character.MatchLightState.LightStartTime;
            state.ElapsedMatchTime = world.CharacterNode.Character.MatchLightState.ElapsedTime;

            return state;
        }

        public void ApplyState(GameWorld world)
        {
            world.CharacterNode.Character.Health = Health;
            world.CharacterNode.Character.Matches = Matches;
            world.CharacterNode.Character.MatchLightState.LightStartTime = LightStartTime;
            world.CharacterNode.Character.MatchLightState.ElapsedTime = ElapsedMatchTime;
            // Raises the light-on event even when no match is lit. HUD Update then returns early
            // because the elapsed time is null.
            world.CharacterNode.Character.MatchLightState.RaiseFireEvent();

            world.HudMatchStick.MatchLightState = world.CharacterNode.Character.MatchLightState;
            
            if(Position != null) world.CharacterNode.Character.Body.Position = PhysicsConverter.ToPhysicsValue(Position.Value);
        }
    }
}
