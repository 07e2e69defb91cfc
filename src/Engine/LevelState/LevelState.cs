/*
 * Records, by id, which trap and match entities are still present in a level, and removes every
 * other id'd entity when applied to a world. SavedStates keeps one record per level name. Saving
 * also replaces CharacterState.CurrentCharacterState.
 */
using System.Collections.Generic;
using System.Linq;

namespace LD27.Engine.LevelState
{
    public class LevelState
    {
        public static Dictionary<string, LevelState> SavedStates = new Dictionary<string, LevelState>();
        private Dictionary<string, List<int>> _entityNodeList = new Dictionary<string, List<int>>();

        public void ApplyState(GameWorld world)
        {
            if (_entityNodeList.ContainsKey("traps"))
            {
                RestoreNode(world.Traps, _entityNodeList["traps"]);
            }

            if (_entityNodeList.ContainsKey("matches"))
            {
                RestoreNode(world.Matches, _entityNodeList["matches"]);
            }
        }

        private void RestoreNode(EntityNode node, List<int> activeEntities)
        {
            // Entities without an id are never removed. Example: saved ids [1, 3] and a world
            // holding 1, 2 and 3 removes entity 2. ToArray keeps the removal off the live
            // collection.
            var removeObjects = (from o in node.Entities where o.EntityId.HasValue && !activeEntities.Contains(o.EntityId.Value) select o).ToArray();
            foreach (var o in removeObjects)
                node.RemoveEntity(o);
        }

        public static LevelState SaveState(GameWorld world, bool saveCharacterPosition)
        {
            CharacterState.CurrentCharacterState = CharacterState.SaveState(world, saveCharacterPosition);

            var state = new LevelState();
            state._entityNodeList["traps"] = (from o in world.Traps.Entities where o.EntityId.HasValue select o.EntityId.Value).ToList();
            state._entityNodeList["matches"] = (from o in world.Matches.Entities where o.EntityId.HasValue select o.EntityId.Value).ToList();
            return state;
        }
    }
}
