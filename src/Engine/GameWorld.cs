/*
 * Builds a level from a Tiled XML map and runs it. LoadFromFile reads tilesets, tile layers and
 * objects, turning wall tiles into physics bodies and objects into entities of the Traps or
 * Matches node. Init must follow before Update or Draw: it places the character, initializes the
 * entities, restores saved state and creates the lighting resources. Update moves the character,
 * steps the shared physics world, then updates the other nodes. Draw turns the walls into a light
 * map around the character and multiplies the level by it before the HUD is drawn.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using LD27.Engine.Hud;
using LD27.Engine.LevelState;
using LD27.Engine.PageManager;
using LD27.Graphic;
using LD27.Pages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    /// <summary>
    /// One level, read from a Tiled map: its tiles, walls, entities and character, lit only by
    /// the character's match.
    /// </summary>
    public class GameWorld
    {
        /// <summary>
        /// Tiles of the map layer with this name are walls: they stop the character and cast shadows.
        /// </summary>
        private const string WallLayerName = "Walls";

        /// <summary>
        /// FirstGid is the global tile id of the set's first tile. Columns is how many tiles fit
        /// across its image, so an image 256 pixels wide with 32-pixel tiles has 8.
        /// </summary>
        private class Tileset
        {
            public int FirstGid;
            public int Columns;
            public Texture2D Texture;
        }

        /// <summary>
        /// Each colour channel becomes source × destination + destination × source, which is twice
        /// their product. A light value of 0.5 keeps the level's colour, 0 blackens it and 1
        /// doubles it, up to the maximum.
        /// </summary>
        private static readonly BlendState Multiply = new BlendState { ColorSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.SourceColor };

        private class Tile
        {
            public Texture2D Texture;
            public Rectangle Source;
            public Rectangle Bounds;
        }

        private readonly List<Tileset> _tilesets = new List<Tileset>();
        /// <summary>
        /// Every non-empty tile of every layer, in layer order, which is also the order Draw draws
        /// them in.
        /// </summary>
        private readonly List<Tile> _tiles = new List<Tile>();
        private readonly List<Tile> _walls = new List<Tile>();
        private readonly List<KeyValuePair<string, Vector2>> _startPoints = new List<KeyValuePair<string, Vector2>>();
        private int _tileWidth;
        private int _tileHeight;

        private IngamePage _page;
        private LevelState.LevelState _levelState;
        private SpriteBatch _spriteBatch;
        /// <summary>
        /// These four are created in Init, so Draw needs Init to have run.
        /// </summary>
        private LightArea _matchstickLight;
        private ShadowmapResolver _shadowmapResolver;
        private RenderTarget2D _screenShadows;
        private QuadRenderComponent _quadRenderComponent;

        public Game1 Game { get; private set; }
        public World PhysicsWorld { get; private set; }
        public string LevelName { get; private set; }

        public EntityNode Traps { get; private set; }
        public EntityNode Matches { get; private set; }
        public CharacterNode CharacterNode { get; private set; }
        public MatchStickNode HudMatchStick { get; private set; }

        /// <summary>
        /// Reads the map at Path.Combine(path), relative to the game's folder. levelState is what
        /// to restore of the level once it is initialized; null restores the state saved under
        /// the map's file name, if any.
        /// </summary>
        public static GameWorld LoadFromFile(World world, Game1 game, LevelState.LevelState levelState, string[] path)
        {
            var gameWorld = new GameWorld();
            gameWorld.Game = game;
            gameWorld.PhysicsWorld = world;
            // The last path element, the map's file name, names the level and is the key its saved
            // state is looked up by.
            gameWorld.LevelName = path[path.Length - 1];
            // TryGetValue leaves levelState null when nothing was saved under that name, and Init
            // then restores nothing.
            if (levelState == null)
                LevelState.LevelState.SavedStates.TryGetValue(gameWorld.LevelName, out levelState);
            gameWorld._levelState = levelState;

            XElement map;
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(path)))
                map = XDocument.Load(stream).Root;

            gameWorld.LoadMap(map);
            return gameWorld;
        }

        private void LoadMap(XElement map)
        {
            GraphicsDevice graphicsDevice = Game.GraphicsDevice;
            Traps = new EntityNode(graphicsDevice);
            Matches = new EntityNode(graphicsDevice);
            CharacterNode = new CharacterNode(graphicsDevice, new Character(Game.Content.Load<Texture2D>("character")));
            HudMatchStick = new MatchStickNode(graphicsDevice, this, new Rectangle(graphicsDevice.Viewport.Width - 100, 60, 44, 210));
            _spriteBatch = new SpriteBatch(graphicsDevice);

            // Every tile, in every layer and tileset, is taken to be this size.
            _tileWidth = (int)map.Attribute("tilewidth");
            _tileHeight = (int)map.Attribute("tileheight");

            foreach (XElement tileset in map.Elements("tileset"))
            {
                XElement image = tileset.Element("image");
                _tilesets.Add(new Tileset
                {
                    FirstGid = (int)tileset.Attribute("firstgid"),
                    Columns = (int)image.Attribute("width") / _tileWidth,
                    Texture = Game.Content.Load<Texture2D>(Path.GetFileNameWithoutExtension((string)image.Attribute("source")))
                });
            }

            foreach (XElement layer in map.Elements("layer"))
            {
                int width = (int)layer.Attribute("width");
                // Reads the layer data as comma-separated gids. Trim drops the line breaks between
                // rows, and data in any other encoding makes int.Parse throw.
                int[] gids = layer.Element("data").Value.Split(',').Select(o => int.Parse(o.Trim())).ToArray();
                for (int i = 0; i < gids.Length; i++)
                {
                    if (gids[i] == 0)
                        continue;

                    // Cell i lies in column i % width and row i / width. With a 20-cell-wide
                    // layer, i = 45 is column 5, row 2.
                    var bounds = new Rectangle(i % width * _tileWidth, i / width * _tileHeight, _tileWidth, _tileHeight);
                    // The tile's set is the last one starting at or below its gid, so the sets
                    // must be listed in ascending FirstGid order. With sets at 1 and 65, gid 70 is
                    // index 5 of the second.
                    Tileset tileset = _tilesets.Last(o => o.FirstGid <= gids[i]);
                    int index = gids[i] - tileset.FirstGid;
                    // The source rectangle is found the same way within the tileset: index 5 in an
                    // 8-column set is column 5 of row 0.
                    var tile = new Tile
                    {
                        Texture = tileset.Texture,
                        Source = new Rectangle(index % tileset.Columns * _tileWidth, index / tileset.Columns * _tileHeight, _tileWidth, _tileHeight),
                        Bounds = bounds
                    };
                    _tiles.Add(tile);
                    // Wall tiles are drawn like any other tile but also go into _walls and get a
                    // tile-sized body centred on the tile.
                    if ((string)layer.Attribute("name") == WallLayerName)
                    {
                        _walls.Add(tile);
                        BodyFactory.CreateRectangle(PhysicsWorld, PhysicsConverter.ToPhysicsValue(_tileWidth), PhysicsConverter.ToPhysicsValue(_tileHeight), 1f,
                                                    PhysicsConverter.ToPhysicsValue(bounds.Center.ToVector2()));
                    }
                }
            }

            foreach (XElement mapObject in map.Elements("objectgroup").Elements("object"))
                LoadObject(mapObject);
        }

        private void LoadObject(XElement mapObject)
        {
            // Positions and sizes may be written as decimals, so each is read as a float and
            // truncated to whole pixels.
            var bounds = new Rectangle((int)(float)mapObject.Attribute("x"), (int)(float)mapObject.Attribute("y"),
                                       (int)(float)mapObject.Attribute("width"), (int)(float)mapObject.Attribute("height"));
            // Two properties with the same name make ToDictionary throw. A type below that needs a
            // property the object lacks throws KeyNotFoundException.
            var properties = mapObject.Elements("properties").Elements("property")
                                      .ToDictionary(o => (string)o.Attribute("name"), o => (string)o.Attribute("value"));
            Entity entity;
            EntityNode node = Traps;

            switch ((string)mapObject.Attribute("type"))
            {
                case "StartPoint":
                    _startPoints.Add(new KeyValuePair<string, Vector2>((string)mapObject.Attribute("name"), new Vector2(bounds.X, bounds.Y)));
                    return;
                case "Match":
                    entity = new Match();
                    node = Matches;
                    break;
                case "StingTrap":
                    entity = new StingTrap();
                    break;
                case "TextPopup":
                    entity = new TextPopupEntity { Text = properties["Text"] };
                    break;
                case "Ladder":
                    entity = new Ladder { MapName = properties["MapName"], StartPointName = properties["StartPointName"] };
                    break;
                case "LevelEndPoint":
                    entity = new LevelEndPoint { NextLevelName = properties["NextLevelName"] };
                    break;
                // Objects of any other type, or with no type, are left out of the level.
                default:
                    return;
            }

            entity.Bounds = bounds;
            entity.EntityId = (int)mapObject.Attribute("id");
            node.AddEntity(entity);
        }

        /// <summary>
        /// Places the character at the start point with that name (null: the map's first start
        /// point), then restores what was saved of the level and of the character.
        /// </summary>
        internal void Init(IngamePage page, string startPointName)
        {
            _page = page;

            foreach (Entity entity in Traps.Entities.Concat(Matches.Entities))
                entity.Init(this);

            Character character = CharacterNode.Character;
            // A null name takes the first start point. If none matches, or the map has none, First
            // throws.
            Vector2 start = _startPoints.First(o => startPointName == null || o.Key == startPointName).Value;
            // Bounds is set before Init because the character's body is created at the centre of
            // Bounds.
            character.Bounds = new Rectangle((int)start.X, (int)start.Y, character.Width, character.Height);
            character.Init(this);

            HudMatchStick.Init(Game.Content.Load<Texture2D>("matchstick"), Game.Content.Load<Texture2D>("matchstickBurned"),
                               Game.Content.Load<Texture2D>("matchstickFire"), character.MatchLightState);

            // Saved level state is applied after every entity and the character are initialized.
            // The carried-over character state is applied after it and then cleared, so it applies
            // once.
            if (_levelState != null)
                _levelState.ApplyState(this);
            if (CharacterState.CurrentCharacterState != null)
            {
                CharacterState.CurrentCharacterState.ApplyState(this);
                CharacterState.CurrentCharacterState = null;
            }

            GraphicsDevice graphicsDevice = Game.GraphicsDevice;
            // The quad renderer is added to the game's components here and removed in Unload.
            _quadRenderComponent = new QuadRenderComponent(Game);
            Game.Components.Add(_quadRenderComponent);
            _shadowmapResolver = new ShadowmapResolver(graphicsDevice, _quadRenderComponent, ShadowmapSize.Size512, ShadowmapSize.Size512);
            _shadowmapResolver.LoadContent(Game.Content);
            _matchstickLight = new LightArea(graphicsDevice, ShadowmapSize.Size512);
            _screenShadows = new RenderTarget2D(graphicsDevice, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height);
        }

        public void Update(GameTime gameTime)
        {
            // The character sets its velocity before the step, so its input takes effect in this
            // frame's step.
            CharacterNode.Update(gameTime);

            PhysicsWorld.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
            // A ladder or the level's end may have replaced this level during the step.
            if (_page.State == PageState.Unloaded)
                return;

            Traps.Update(gameTime);
            Matches.Update(gameTime);
            HudMatchStick.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            GraphicsDevice graphicsDevice = Game.GraphicsDevice;
            Character character = CharacterNode.Character;
            // The light follows the character's centre, and its power is the match's current
            // brightness.
            _matchstickLight.LightPosition = character.Bounds.Center.ToVector2();
            _matchstickLight.Power = character.MatchLightState.GetBrightness(gameTime);
            // The light area's top-left corner in level pixels: with the character centred at
            // (400, 300) and a 512-pixel area, it is (144, 44).
            Vector2 lightCorner = _matchstickLight.LightPosition - _matchstickLight.LightAreaSize * 0.5f;

            // The walls, relative to the light area, are the shadow casters.
            _matchstickLight.BeginDrawingShadowCasters();
            _spriteBatch.Begin();
            // Each wall is drawn black at its place relative to that corner. The resolver only
            // tests whether a pixel's alpha is zero, so the texture's alpha is what casts the
            // shadow.
            foreach (var wall in _walls)
                _spriteBatch.Draw(wall.Texture, new Vector2(wall.Bounds.X, wall.Bounds.Y) - lightCorner, wall.Source, Color.Black);
            _spriteBatch.End();
            _matchstickLight.EndDrawingShadowCasters();
            _shadowmapResolver.ResolveShadows(_matchstickLight.RenderTarget, _matchstickLight.RenderTarget, _matchstickLight.LightPosition);

            // The light area is added onto a black, screen-sized target at its corner, tinted
            // reddish and scaled by Power through its alpha. A Power of 0 leaves the screen dark.
            graphicsDevice.SetRenderTarget(_screenShadows);
            graphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            _spriteBatch.Draw(_matchstickLight.RenderTarget, lightCorner, new Color(0.9f, 0.5f, 0.5f, _matchstickLight.Power));
            _spriteBatch.End();
            graphicsDevice.SetRenderTarget(null);

            graphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            foreach (var tile in _tiles)
                _spriteBatch.Draw(tile.Texture, tile.Bounds, tile.Source, Color.White);
            _spriteBatch.End();
            Traps.Draw(gameTime);
            Matches.Draw(gameTime);
            CharacterNode.Draw(gameTime);

            // Multiplies the level by the light, as the title does.
            _spriteBatch.Begin(SpriteSortMode.Immediate, Multiply);
            _spriteBatch.Draw(_screenShadows, Vector2.Zero, Color.White);
            _spriteBatch.End();

            HudMatchStick.Draw(gameTime);
        }

        public void Unload()
        {
            Traps.Unload();
            Matches.Unload();
            CharacterNode.Unload();
            Game.Components.Remove(_quadRenderComponent);
        }
    }
}
