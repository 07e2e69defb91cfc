/*
 * Runs a fishing game in which a ship moves along the sea surface and drops baits of one of two
 * sexes, while 80 fish steer toward the nearest matching bait. Update reads the keyboard, moves
 * the ship, spawns baits and retargets fish. Draw paints the layered sea, sky, ship and help text,
 * with fish and baits drawn as game components in base.Draw. Layout heights and the fish depend on
 * viewport and texture sizes, so they are built lazily on the first Draw; until then the fish list
 * is empty and Update never touches the random generator.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LD27
{
    public class LD27Game : Game
    {
        GraphicsDeviceManager graphics;

        SpriteFont _monoFont;

        Random _random;
        Texture2D _shipTexture;
        Texture2D _skyTexture;
        Texture2D _seaTexture;
        Texture2D _deepSeaTexture;
        Texture2D _seafloorTexture;
        Texture2D _waterlineTexture;
        SoundEffect _shipSound;
        SoundEffect _music;
        SoundEffectInstance _musicInstance;

        Camera _camera;
        SpriteBatch _spriteBatch;
        MouseState _previousMouseState;
        KeyboardState _lastKeyboardState;

        /// <summary>
        /// Frames counted by Draw over the current window of roughly one second; UpdateFpsCounter
        /// copies the count into _fps when the window closes.
        /// </summary>
        int _totalFrames = 0;
        float _elapsedTime = 0;
        int _fps = 0;

        /// <summary>
        /// Horizontal pixel coordinate of the ship's left edge; the ship's bottom sits on
        /// SkyHeight.
        /// </summary>
        float _shipPosition;
        bool _firstDraw;

        List<Fish> _fishes = new List<Fish>();
        /// <summary>
        /// Null until the first bait is dropped, which lets the first drop happen without waiting
        /// for the cooldown.
        /// </summary>
        TimeSpan? _lastBaitDropTime = null;

        List<Bait> _baits = new List<Bait>();

        class BaitEating
        {
            public Bait Bait { get; set; }
            public TimeSpan StartedToFollow { get; set; }
        }

        /// <summary>
        /// Keyed per fish; the StartedToFollow time controls when the fish may pick a new heading.
        /// </summary>
        Dictionary<Fish, BaitEating> _baitEating = new Dictionary<Fish, BaitEating>();

        static LD27Game _instance = null;

        public LD27Game()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Publishes this instance through the static Game property so other classes can reach
            // the running game.
            Game = this;
        }

        protected override void Initialize()
        {
            _camera = new Camera(this, new Vector3(0f, 0.3f, 0f), new Vector3(0, 0.3f, 0), Vector3.Up);
            Components.Add(_camera);

            IsMouseVisible = false;
            _previousMouseState = Mouse.GetState();
            _lastKeyboardState = Keyboard.GetState();
            // With vsync and the fixed time step both off, frame rate is uncapped and all movement
            // is scaled by the elapsed time of each frame.
            graphics.SynchronizeWithVerticalRetrace = false;
            this.IsFixedTimeStep = false;

            base.Initialize();

            // Fullscreen is switched on after base.Initialize and applied at once with
            // ApplyChanges.
            graphics.IsFullScreen = true;
            graphics.ApplyChanges();
        }

        public static LD27Game Game
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            _monoFont = Content.Load<SpriteFont>("MonoFont");

            _shipTexture = Content.Load<Texture2D>("Ship");
            _skyTexture = Content.Load<Texture2D>("Sky");
            _seaTexture = Content.Load<Texture2D>("Sea");
            _deepSeaTexture = Content.Load<Texture2D>("DeepSea");
            _waterlineTexture = Content.Load<Texture2D>("Waterline");
            _seafloorTexture = Content.Load<Texture2D>("Seafloor");

            _shipSound = Content.Load<SoundEffect>("ShipSound");
            _music = Content.Load<SoundEffect>("FishMusic");
            _musicInstance = _music.CreateInstance();

            _musicInstance.IsLooped = true;
            // Looped background music starts as soon as content is loaded and keeps playing for
            // the whole run.
            _musicInstance.Play();
        }

        public float SkyHeight { get; private set; }
        public float SeafloorHeight { get; private set; }
        public float SeaSurfaceHeight { get; private set; }

        public Camera Camera { get { return _camera; } }

        protected override void UnloadContent()
        {
        }

        private void UpdateFpsCounter(GameTime gameTime)
        {
            _elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Once at least 1000 ms have accumulated, the frames counted in that window become the
            // FPS value and both counters restart.
            if (_elapsedTime >= 1000.0f)
            {
                _fps = _totalFrames;
                _totalFrames = 0;
                _elapsedTime = 0;
            }
        }

        private Vector2? GetDirectionToBait(Fish fish)
        {
            Vector2? result = null;
            float distance = float.MaxValue;

            // Scanning starts at a random index and runs to the end, so earlier baits are skipped;
            // with 5 baits and ind = 3, only baits 3 and 4 are compared. With no baits, Next(0, 0)
            // returns 0, the loop does nothing, and the result is null.
            var ind = _random.Next(0, _baits.Count);
            for (int i = ind; i < _baits.Count; ++i)
            {
                var bait = _baits[i];
                if (fish.IsMale != bait.IsMale)
                    continue;

                var diff = bait.Position - fish.Position;
                var dist = diff.Length();
                if (dist < distance)
                {
                    distance = dist;
                    // The result is a unit vector, so the caller alone decides the fish's speed.
                    diff.Normalize();
                    result = diff;
                }
            }

            return result;
        }

        protected override void Update(GameTime gameTime)
        {
            UpdateFpsCounter(gameTime);

            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            // Halving the milliseconds gives a ship speed of 0.5 px per ms; a 16 ms frame moves it
            // 8 px.
            var elapsedMs = (float)gameTime.ElapsedGameTime.TotalMilliseconds / 2;

            var keyboardState = Keyboard.GetState();

            if (keyboardState.IsKeyDown(Keys.Right))
            {
                _shipPosition += elapsedMs;
                // The sound plays only on the frame the key goes down, not on every frame it is
                // held.
                if (_lastKeyboardState.IsKeyUp(Keys.Right))
                    _shipSound.Play();
            }

            if (keyboardState.IsKeyDown(Keys.Left))
            {
                _shipPosition -= elapsedMs;
                if (_lastKeyboardState.IsKeyUp(Keys.Left))
                    _shipSound.Play();
            }

            // Drops are throttled to one per 300 ms of game time.
            if (_lastBaitDropTime == null || (gameTime.TotalGameTime - _lastBaitDropTime) > TimeSpan.FromMilliseconds(300))
            {
                bool oneSex = keyboardState.IsKeyDown(Keys.Z);
                bool otherSex = keyboardState.IsKeyDown(Keys.X);
                // A bait is made only when exactly one of Z and X is held; holding both or neither
                // drops nothing. Z gives IsMale true and X gives false.
                if (oneSex != otherSex)
                {
                    var bait = new Bait(this, !otherSex);
                    bait.Velocity = new Vector2(0, 30);
                    // The bait starts at the ship's horizontal centre, at the top of the deep-sea
                    // band, and sinks at 30 units of velocity.
                    bait.Position = new Vector2(_shipPosition + _shipTexture.Width / 2, SkyHeight + SeaSurfaceHeight);
                    Components.Add(bait);
                    _baits.Add(bait);
                    _lastBaitDropTime = gameTime.TotalGameTime;
                }
            }

            foreach (var fish in _fishes)
            {
                BaitEating beating;
                if (_baitEating.TryGetValue(fish, out beating))
                {
                    // A fish keeps its current heading until its attention span has passed since
                    // it last chose one.
                    if (gameTime.TotalGameTime - beating.StartedToFollow <= fish.AttentionSpan)
                        continue;
                }

                var newDirection = GetDirectionToBait(fish);
                if (newDirection != null)
                    fish.Velocity = newDirection.Value * _random.Next(20, 70);

                // The timer restarts even when no matching bait was found, so the fish checks
                // again only after another attention span.
                _baitEating[fish] = new BaitEating
                {
                    StartedToFollow = gameTime.TotalGameTime
                };
            }

            _previousMouseState = Mouse.GetState();
            _lastKeyboardState = keyboardState;

            base.Update(gameTime);
        }

        void Init()
        {
            SeafloorHeight = _seafloorTexture.Height;
            // For a 1080-pixel viewport, SkyHeight is 360 unless the ship is taller, and
            // SeaSurfaceHeight is 120.
            SkyHeight = Math.Max(GraphicsDevice.Viewport.Height / 3, _shipTexture.Height);
            SeaSurfaceHeight = SkyHeight / 3;

            _random = new Random(Environment.TickCount);

            for (int i = 0; i < 80; ++i)
            {
                // Alternating on i splits the 80 fish into 40 of each sex.
                var fish = new Fish(this, i % 2 == 0);
                // Fish start below the surface band; with the numbers above, y ranges from 480 up
                // to 1079.
                fish.Position = new Vector2(_random.Next(0, GraphicsDevice.Viewport.Width), _random.Next((int)(SeaSurfaceHeight + SkyHeight), GraphicsDevice.Viewport.Height));
                fish.Velocity = new Vector2(_random.Next(-20, 20), _random.Next(-10, 10));
                fish.AttentionSpan = TimeSpan.FromMilliseconds(_random.Next(0, 6000));

                Components.Add(fish);
                _fishes.Add(fish);
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // The first Draw runs Init once, because it needs the viewport and loaded textures.
            if (!_firstDraw)
            {
                Init();
                _firstDraw = true;
            }

            GraphicsDevice.Clear(Color.Blue);

            _totalFrames++;

            // PointWrap tiles the sea textures when a source rectangle is wider or taller than the
            // texture.
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullCounterClockwise);

            _spriteBatch.Draw(_seaTexture, new Vector2(0, SkyHeight), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, (int)SeaSurfaceHeight), Color.White);
            // Four-pixel waterline strips mark the sky/sea boundary and the top of the deep sea.
            _spriteBatch.Draw(_waterlineTexture, new Vector2(0, SkyHeight), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, 4), Color.White);

            _spriteBatch.Draw(_deepSeaTexture, new Vector2(0, SkyHeight + SeaSurfaceHeight), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, (int)(GraphicsDevice.Viewport.Height - SkyHeight - SeaSurfaceHeight)), Color.White);
            _spriteBatch.Draw(_waterlineTexture, new Vector2(0, SkyHeight + SeaSurfaceHeight), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, 4), Color.White);

            // The seafloor is drawn at its own texture height, aligned to the bottom of the
            // viewport.
            _spriteBatch.Draw(_seafloorTexture, new Vector2(0, GraphicsDevice.Viewport.Height - SeafloorHeight), new Rectangle(0, 0, GraphicsDevice.Viewport.Width, (int)SeafloorHeight), Color.White);

            _spriteBatch.End();

            // A second batch switches to PointClamp so the sky is stretched over its destination
            // rectangle rather than tiled.
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise);

            _spriteBatch.Draw(_skyTexture, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, (int)SkyHeight), Color.White);

            var shipPosition = new Vector2(_shipPosition, SkyHeight - _shipTexture.Height);

            _spriteBatch.Draw(_shipTexture, shipPosition, Color.White);
            
            _spriteBatch.End();

            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise);

            // The help text is drawn at scale 2 in its own batch, on top of the scene.
            _spriteBatch.DrawString(_monoFont, "Z, X, <-, ->", new Vector2(10, 10), Color.Purple, 0, new Vector2(), 2, SpriteEffects.None, 0);
            _spriteBatch.DrawString(_monoFont, "gamemaker.example", new Vector2(GraphicsDevice.Viewport.Width - 100, 10), Color.Purple);

            _spriteBatch.End();

            // Fish and baits are game components, so they are drawn here, over the background
            // painted above.
            base.Draw(gameTime);
        }

    }
}
