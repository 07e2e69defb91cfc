/*
 * A reusable trap that, when touched, stores the current level's state under its level name and
 * then replaces all pages with an in-game page for MapName, starting at StartPointName.
 */
namespace LD27.Engine
{
    public class Ladder: Trap
    {
        protected override void RaiseTrap(GameWorld world)
        {
            if (MapName == null) return;

            // No position is stored, so applying this state later does not move the character's
            // body.
            LevelState.LevelState.SavedStates[world.LevelName] = LevelState.LevelState.SaveState(world, false);

            world.Game.PageManager.AddPage(new Pages.IngamePage(MapName, StartPointName), true);
        }

        public string MapName { get; set; }
        public string StartPointName { get; set; }

        public override void Init(GameWorld world)
        {
            base.Init(world);

            Texture = world.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Ladder_1");
            Height = 64;
            Width = 64;
            Rows = 1;
            Columns = 1;
            Playing = false;
            AnimationSpeed = 0f;
        }

        protected override bool SupportMultiRaise()
        {
            return true;
        }
    }
}
