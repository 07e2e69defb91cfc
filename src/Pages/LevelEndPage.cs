using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LD27.Pages
{
    /// <summary>
    /// Opened over the level when its end is reached: the text at the top (the continue text)
    /// loads the next level, while Enter or "Back to game" return to the level beneath.
    /// </summary>
    public class LevelEndPage : TextPopupPage
    {
        private readonly string _nextLevelName;
        private readonly bool _removePrevious;
        private readonly Rectangle _continueRectangle = new Rectangle(50, 50, 500, 50);

        /// <param name="removePrevious">Whether the next level replaces every page.</param>
        public LevelEndPage(ContentManager content, Game1 game, string continueText, string nextLevelName, bool removePrevious) : base(content, game)
        {
            Text = continueText;
            _nextLevelName = nextLevelName;
            _removePrevious = removePrevious;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            MouseState ms = Mouse.GetState();
            if (ms.LeftButton == ButtonState.Pressed && _continueRectangle.Contains(ms.X, ms.Y))
                GamePageManager.AddPage(new IngamePage(_nextLevelName, null), _removePrevious);
        }
    }
}
