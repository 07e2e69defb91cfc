/*
 * Title menu drawn under a matchstick light that follows the mouse. Initialize loads fonts and
 * textures, builds the cursor and fire entities, and creates the shadow pipeline and two
 * viewport-sized render targets; UnloadPage undoes the window subscription and the component
 * registration. Each Update recomputes the menu hit boxes from the background target's size, moves
 * the entities and the light to the mouse, and acts on clicks. Draw renders a light map into one
 * target and the menu into another, then multiplies the light over the menu on the back buffer.
 */
using System.Linq;
using LD27.Engine.PageManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LD27.Engine;
using LD27.Graphic;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Input;
using System;

namespace LD27.Pages
{
    public class TitlePage : ApplicationPage
    {
        private Vector2 _titlePosition = Vector2.Zero;
        private Vector2 _startPosition = Vector2.Zero;
        private Vector2 _exitPosition = Vector2.Zero;
        /// <summary>
        /// Hit boxes for the two menu entries, rebuilt in every Update from the background target's
        /// size; they stay empty until the first Update.
        /// </summary>
        private Rectangle _startRectangle = Rectangle.Empty;
        private Rectangle _exitRectangle = Rectangle.Empty;
        private SpriteFont _titleFont;
        private SpriteFont _menuItemFont;
        /// <summary>
        /// Set by Update from the mouse position and read by RenderBackground to colour the
        /// matching entry red.
        /// </summary>
        private bool _startHovered = false;
        private bool _exitHovered = false;
        private ContentManager _contentManager;
        private SpriteBatch _spriteBatch;
        private Game1 _game;

        private EntityNode _fireNode;
        private AnimatedPhysicsEntity _fireEntity;
        private SpritePhysicsEntity _handEntity;

        private Texture2D _background;
        /// <summary>
        /// The menu is drawn into this target first and then stretched over the viewport; its size
        /// drives both text placement and the hit boxes.
        /// </summary>
        private RenderTarget2D _backgroundTarget;
        private LightArea _matchstickLight;
        /// <summary>
        /// Screen position of the light's centre, overwritten on every Update to sit 20 pixels
        /// right of and 10 below the mouse.
        /// </summary>
        private Vector2 _matchstrickLightPosition;
        private ShadowmapResolver _shadowmapResolver;
        /// <summary>
        /// Receives the tinted light map each frame; it is cleared to black first, so unlit areas
        /// stay black.
        /// </summary>
        private RenderTarget2D _screenShadows;
        private QuadRenderComponent _quadRenderComponent;

        /// <summary>
        /// The SpriteBatch is created here, so the game's graphics device must already exist when
        /// the page is constructed.
        /// </summary>
        public TitlePage(ContentManager content, Game1 game)
        {
            _contentManager = content;
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);
            _game = game;
        }

        public override void Initialize()
        {
            // Subscribed so both viewport-sized render targets are rebuilt on resize; UnloadPage
            // removes this handler.
            GamePageManager.Game.Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
            
            _titleFont = _contentManager.Load<SpriteFont>("Fonts/LD27.TitleFontTexture-big");
            _menuItemFont = _contentManager.Load<SpriteFont>("Fonts/LD27.TitleFontTexture");
            // Physics world with zero gravity, used here only to give the fire entity a Body.
            World world = new World(new Vector2(0, 0));

            _fireNode = new EntityNode(_game.GraphicsDevice);
            _fireNode.Init();

            // hand
            Texture2D handSprite = _contentManager.Load<Texture2D>("cursor");
            _handEntity = new SpritePhysicsEntity(handSprite);
            // Bounds start at the texture's size; Update keeps this width and height and only
            // moves the rectangle.
            _handEntity.Bounds = new Rectangle(0, 0, handSprite.Width, handSprite.Height);
            _fireNode.Entities.Add(_handEntity);

            // fire
            Texture2D fireSprite = _contentManager.Load<Texture2D>("fire");
            _fireEntity = new AnimatedPhysicsEntity(fireSprite, 64, 64,5, 5, 1, 15,0,0);
            _fireEntity.Body = new Body(world);

            _fireNode.AddEntity(_fireEntity);

            // light
            _quadRenderComponent = new QuadRenderComponent(GamePageManager.Game);
            // Added to the game's component collection here and removed in UnloadPage, so each
            // Initialize needs a matching UnloadPage.
            GamePageManager.Game.Components.Add(_quadRenderComponent);

            _shadowmapResolver = new ShadowmapResolver(
                GamePageManager.GraphicsDevice, _quadRenderComponent,
                ShadowmapSize.Size1024, ShadowmapSize.Size1024);
            _shadowmapResolver.LoadContent(GamePageManager.Game.Content);

            _matchstickLight = new LightArea(GamePageManager.GraphicsDevice, ShadowmapSize.Size1024);
            // Initial position only; the first Update replaces it with one relative to the mouse.
            _matchstrickLightPosition = new Vector2(500, 500);

            // Both targets take the viewport size at this moment; later size changes are handled
            // by Window_ClientSizeChanged.
            _screenShadows = new RenderTarget2D(GamePageManager.GraphicsDevice, GamePageManager.GraphicsDevice.Viewport.Width, GamePageManager.GraphicsDevice.Viewport.Height);
            _backgroundTarget = new RenderTarget2D(GamePageManager.GraphicsDevice, GamePageManager.GraphicsDevice.Viewport.Width, GamePageManager.GraphicsDevice.Viewport.Height);
            _background = _contentManager.Load<Texture2D>("titleBackground");
        }

        void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            // The old targets are disposed before being replaced, which releases their GPU memory;
            // the new ones match the resized viewport.
            _screenShadows.Dispose();
            _screenShadows = new RenderTarget2D(GamePageManager.Game.GraphicsDevice, GamePageManager.Game.GraphicsDevice.Viewport.Width, GamePageManager.Game.GraphicsDevice.Viewport.Height);
            // Update and RenderBackground both read the background target's size.
            _backgroundTarget.Dispose();
            _backgroundTarget = new RenderTarget2D(GamePageManager.GraphicsDevice, GamePageManager.GraphicsDevice.Viewport.Width, GamePageManager.GraphicsDevice.Viewport.Height);
        }

        public override void UnloadPage()
        {
            // The same method added in Initialize is removed here, so a later resize no longer
            // touches this page's targets.
            GamePageManager.Game.Window.ClientSizeChanged -= Window_ClientSizeChanged;
            GamePageManager.Game.Components.Remove(_quadRenderComponent);
        }

        public override void Draw(GameTime gameTime)
        {
            GamePageManager.Game.GraphicsDevice.Clear(Color.CornflowerBlue);

            // DrawLight leaves the back buffer bound with the lit menu on it, and the fire node is
            // then drawn over that result.
            DrawLight(gameTime);

            _spriteBatch.Begin();
            _fireNode.Draw(gameTime);
            _spriteBatch.End();

        }

        /// <summary>
        /// The order matters: the light map must be resolved and copied into _screenShadows before
        /// the back buffer is cleared, since RenderShadow multiplies that copy over the background
        /// drawn just before it.
        /// </summary>
        private void DrawLight(GameTime gameTime)
        {
            _matchstickLight.LightPosition = _matchstrickLightPosition;

            _matchstickLight.BeginDrawingShadowCasters();

            _spriteBatch.Begin();
            _spriteBatch.End();

            _matchstickLight.EndDrawingShadowCasters();

            // RenderScreenShadow reads _matchstickLight.RenderTarget right after this call, so
            // this call must come first.
            _shadowmapResolver.ResolveShadows(_matchstickLight.RenderTarget, _matchstickLight.RenderTarget, _matchstrickLightPosition);



            RenderScreenShadow();
            GamePageManager.Game.GraphicsDevice.SetRenderTarget(null);
            GamePageManager.Game.GraphicsDevice.Clear(Color.Black);
            RenderBackground();
            RenderShadow();
        }

        private void RenderScreenShadow()
        {
            GamePageManager.GraphicsDevice.SetRenderTarget(_screenShadows);
            GamePageManager.GraphicsDevice.Clear(Color.Black);

            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            // The light texture is centred on LightPosition by subtracting half its area, so a
            // light at (520, 510) with a 200×200 area is placed at (420, 410). The tint weakens
            // green and blue, and Power, used as alpha, scales how much the additive blend adds.
            _spriteBatch.Draw(
                _matchstickLight.RenderTarget,
                _matchstickLight.LightPosition - _matchstickLight.LightAreaSize * 0.5f,
                new Color(0.9f, 0.5f, 0.5f, _matchstickLight.Power));
            _spriteBatch.End();
        }

        private void RenderBackground()
        {
            GamePageManager.GraphicsDevice.SetRenderTarget(_backgroundTarget);
            _spriteBatch.Begin();
            // The background is stretched to fill the target, and the text positions are fractions
            // of the target size, so an 800×600 target puts "start" at (326.4, 327).
            _spriteBatch.Draw(_background, new Rectangle(0, 0, _backgroundTarget.Width, _backgroundTarget.Height), Color.White);
            _spriteBatch.DrawString(_menuItemFont, "10 Seconds Match", new Vector2(_backgroundTarget.Width * 0.33f, _backgroundTarget.Height * 0.415f), Color.White);
            _spriteBatch.DrawString(_menuItemFont, "start", new Vector2(_backgroundTarget.Width * 0.408f, _backgroundTarget.Height * 0.545f), _startHovered ? Color.Red : Color.White);
            _spriteBatch.DrawString(_menuItemFont, "exit", new Vector2(_backgroundTarget.Width * 0.42f, _backgroundTarget.Height * 0.61f), _exitHovered ? Color.Red : Color.White);
            _spriteBatch.DrawString(_menuItemFont, "Space", new Vector2(_backgroundTarget.Width * 0.755f, _backgroundTarget.Height * 0.08f), Color.White);

            _spriteBatch.End();

            GamePageManager.GraphicsDevice.SetRenderTarget(null);
            // The opaque blend copies the menu target over the whole back buffer, replacing what
            // was there, and stretches it if the viewport size differs from the target size.
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearWrap, DepthStencilState.Default, RasterizerState.CullNone);
            _spriteBatch.Draw(_backgroundTarget, new Rectangle(0, 0, GamePageManager.GraphicsDevice.Viewport.Width, GamePageManager.GraphicsDevice.Viewport.Height), Color.White);
            _spriteBatch.End();
        }

        private void RenderShadow()
        {
            // This blend computes source·destination + destination·source, which is twice their
            // product. A black shadow pixel turns the menu black, a 0.5 pixel leaves it unchanged,
            // and brighter light brightens it.
            BlendState colDest = new BlendState();
            colDest.ColorSourceBlend = Blend.DestinationColor;
            colDest.ColorDestinationBlend = Blend.SourceColor;

            _spriteBatch.Begin(SpriteSortMode.Immediate, colDest);
            _spriteBatch.Draw(_screenShadows, Vector2.Zero, Color.White);
            _spriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            // The hit boxes use integer division, so they grow only in whole steps. An 800×600
            // target gives the start box (304, 327, 58, 26), while a width under 600 or a height
            // under 518 makes a dimension zero, and then the box never contains the mouse.
            _startRectangle = new Rectangle((int)(_backgroundTarget.Width * 0.38f), (int)(_backgroundTarget.Height * 0.545f), 58 * (_backgroundTarget.Width / 600), 26 * (_backgroundTarget.Height / 518));
            _exitRectangle = new Rectangle((int)(_backgroundTarget.Width * 0.38f), (int)(_backgroundTarget.Height * 0.61f), 66 * (_backgroundTarget.Width / 600), 28 * (_backgroundTarget.Height / 518));

            _fireNode.Update(gameTime);

            MouseState mouseState = Mouse.GetState();
            // The fire sprite's top-left corner follows the mouse at a fixed 64×64 size.
            _fireEntity.Bounds = new Rectangle(mouseState.X, mouseState.Y, 64, 64);
            // The hand is shifted left by half its width (less 3) and placed below the mouse by
            // its height minus 10; for a 32×32 cursor at (100, 100) this gives (87, 122).
            _handEntity.Bounds = new Rectangle(3 + mouseState.X - _handEntity.Bounds.Width / 2, mouseState.Y + _handEntity.Bounds.Height - 10, _handEntity.Bounds.Width, _handEntity.Bounds.Height);

            _matchstrickLightPosition = new Vector2(mouseState.X + 20, mouseState.Y + 10);

            Point mousePoint = new Point(mouseState.X,mouseState.Y);

            if (_startRectangle.Contains(mousePoint))
                _startHovered = true;
            else
                _startHovered = false;

            if (_exitRectangle.Contains(mousePoint))
                _exitHovered = true;
            else
                _exitHovered = false;

            // The current button state is checked, so the action runs on each Update in which the
            // button is down over an entry.
            if (mouseState.LeftButton == ButtonState.Pressed)
            {
                if (_startHovered)
                    GamePageManager.AddPage(new IngamePage("level_1.tmx", null), true);
                if (_exitHovered)
                    GamePageManager.Game.Exit();
            }
        }
    }
}
