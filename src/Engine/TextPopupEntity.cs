/*
 * Defines a trap that, when raised, adds a TextPopupPage showing its Text to the game's page
 * manager, and reports that it does not support multiple raises.
 */
using LD27.Pages;
using Microsoft.Xna.Framework;

namespace LD27.Engine
{
    class TextPopupEntity : Trap
    {
        public string Text { get; set; }
        protected override void RaiseTrap(GameWorld world)
        {
            world.Game.PageManager.AddPage(new TextPopupPage(world.Game.Content, world.Game)
            {
                Text = Text
            }, false);
        }
        public override void Init(GameWorld world)
        {
            base.Init(world);
            // These run after base.Init so they override whatever the base sets, leaving no
            // texture and a single 64x64 frame that never animates.
            Texture = null;
            Height = 64;
            Width = 64;
            Rows = 1;
            Columns = 1;
            Playing = false;
            AnimationSpeed = 0;

        }

        protected override bool SupportMultiRaise()
        {
            return false;
        }
    }
}
