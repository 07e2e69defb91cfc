/*
 * A reusable trap that, when touched, pushes a level-end page for NextLevelName on top of the
 * current pages.
 */
namespace LD27.Engine
{
    class LevelEndPoint:Trap
    {
        public string NextLevelName { get; set; }

        protected override void RaiseTrap(GameWorld world)
        {
            // Passing false keeps the current pages. The manager sends them to the background and
            // stops updating them while this page is shown.
            world.Game.PageManager.AddPage(new Pages.LevelEndPage(world.Game.Content, world.Game, "Continue", NextLevelName, true), false);
        }

        public override void Init(GameWorld world)
        {
            base.Init(world);

            Texture = world.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("exit");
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
