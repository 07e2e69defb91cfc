/*
 * Shows a popup page: caller-set Text drawn one row per line over a translucent gray layer, with a
 * "Back to game" label near the bottom. Initialize loads fonts and textures, binds Enter to remove
 * the page, and builds an entity node holding a cursor sprite and an animated fire sprite that
 * follow the mouse. Each Update polls the keyboard handler, rebuilds the label's hit box from the
 * viewport height and removes the page on a left press inside it. Initialize must run before
 * Update or Draw, which use the fields it sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LD27;
using LD27.Engine.PageManager;
using System;
using LD27.Engine;
using FarseerPhysics.Dynamics;
using LD27.Engine.Events;

namespace LD27.Pages
{
    /// <summary>
    /// Displays text and a clickable bit of text to exit the popup.
    /// </summary>
    public class TextPopupPage : ApplicationPage
    {
        SpriteFont _menuItemFont;
        ContentManager _contentManager;
        SpriteBatch _spriteBatch;
        Texture2D _whiteTexture;
        /// <summary>
        /// Stays empty until the first Update, and an empty rectangle contains no point, so the
        /// label starts unhovered.
        /// </summary>
        Rectangle _continueRectangle = Rectangle.Empty;
        public string Text { get; set; }
        bool _continueHovered = false;
        Game1 _game;
        EntityNode _fireNode;
        AnimatedPhysicsEntity _fireEntity;
        SpritePhysicsEntity _handEntity;
        KeyboardHandler _keyboardHandler;

        public TextPopupPage(ContentManager content, Game1 game)
        {
            _contentManager = content;
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);
            _game = game;
        }

        public override void Initialize()
        {
            GamePageManager.Game.Window.ClientSizeChanged += Window_ClientSizeChanged;
            SpriteFont tFont = _contentManager.Load<SpriteFont>("Fonts/LD27.TitleFontTexture-big");
            _menuItemFont = _contentManager.Load<SpriteFont>("Fonts/LD27.TitleFontTexture");

            // Zero-gravity world, used here only to give the fire entity a Body.
            World physicsWorld = new World(new Vector2(0, 0f));

            _keyboardHandler = new KeyboardHandler();
            Trigger enterTrigger = _keyboardHandler.GetTrigger(Keys.Enter);
            enterTrigger.Triggered += OnEnterPressed;

            _fireNode = new EntityNode(_game.GraphicsDevice);
            _fireNode.Init();
            Texture2D cursor = _contentManager.Load<Texture2D>("cursor");
            _handEntity = new SpritePhysicsEntity(cursor);
            _handEntity.Bounds = new Rectangle(0, 0, cursor.Width, cursor.Height);
            _fireNode.Entities.Add(_handEntity);
            Texture2D fire = _contentManager.Load<Texture2D>("fire");
            _fireEntity = new AnimatedPhysicsEntity(fire, 64, 64, 5, 5, 1, 15, 0, 0);
            _fireEntity.Body = new Body(physicsWorld);
            _fireNode.AddEntity(_fireEntity);


            _whiteTexture = new Texture2D(_game.GraphicsDevice, 1, 1);
            _whiteTexture.SetData(new[] { Color.White });
        }

        private void OnEnterPressed(GameTime time)
        {
            GamePageManager.RemovePage(this);
        }

        void Window_ClientSizeChanged(object sender, EventArgs e)
        {

        }

        public override void UnloadPage()
        {
            // Detaches the handler added in Initialize so the window no longer holds a reference
            // to this page.
            GamePageManager.Game.Window.ClientSizeChanged -= Window_ClientSizeChanged;
            _whiteTexture.Dispose();
        }


        public override void Draw(GameTime gameTime)
        {
            _spriteBatch.Begin();
            RenderBackground();
            _spriteBatch.DrawString(_menuItemFont, "Back to game", new Vector2(50f, _spriteBatch.GraphicsDevice.Viewport.Height - 100), _continueHovered ? Color.Red : Color.White);
            // Splits on the two-character text backslash-n, not a real newline, so "A\\nB" gives
            // two rows; Text must be set before the first Draw.
            string[] lines = Text.Split(new string[] { "\\n" }, StringSplitOptions.None);
            // Starting at 1 puts the first row at y = 50, the second at y = 100, and so on.
            int linecount = 1;
            foreach (string l in lines)
            {
                _spriteBatch.DrawString(_menuItemFont, l, new Vector2(50, linecount * 50), Color.White);
                linecount++;
            }
            _spriteBatch.End();
            // Drawn after End, outside this batch, so the cursor and fire appear above the text
            // and background.
            _fireNode.Draw(gameTime);
        }

        private void RenderBackground()
        {
            // Alpha 100 leaves whatever was drawn underneath partly visible.
            _spriteBatch.Draw(_whiteTexture, new Rectangle(0, 0, _game.GraphicsDevice.Viewport.Width, _game.GraphicsDevice.Viewport.Height), new Color(50, 50, 50, 100));
        }


        public override void Update(GameTime gameTime)
        {
            _keyboardHandler.UpdateKeyTrigger(gameTime);
            // Matches the label's position and is rebuilt every frame, so it follows viewport
            // height changes even though the resize handler does nothing.
            _continueRectangle = new Rectangle(50, _spriteBatch.GraphicsDevice.Viewport.Height - 100, 500, 50);

            _fireNode.Update(gameTime);
            MouseState ms = Mouse.GetState();
            _fireEntity.Bounds = new Rectangle(ms.X, ms.Y, 64, 64);
            // Centres the cursor horizontally with a 3-pixel nudge and puts it below the pointer:
            // a 32x32 cursor at (100,100) lands at (87,122).
            _handEntity.Bounds = new Rectangle(3 + ms.X - _handEntity.Bounds.Width / 2, ms.Y + _handEntity.Bounds.Height - 10, _handEntity.Bounds.Width, _handEntity.Bounds.Height);
            Point p = new Point(ms.X, ms.Y);
            if (_continueRectangle.Contains(p))
                _continueHovered = true;
            else
                _continueHovered = false;

            // Checks the held state, not a click edge, so holding the button while moving onto the
            // label also removes the page.
            if (ms.LeftButton == ButtonState.Pressed)
            {

                if (_continueHovered)
                {
                    GamePageManager.RemovePage(this);
                }
            }

        }
    }
}
