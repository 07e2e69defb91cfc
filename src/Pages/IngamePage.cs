/*
 * Game page that loads a map file into a GameWorld backed by a zero-gravity physics world. The
 * file is located from the path segments Content, Maps and the given map name, and unload, update
 * and draw calls are passed straight to that world.
 */
using FarseerPhysics.Dynamics;
using LD27.Engine;
using LD27.Engine.PageManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Pages
{
    class IngamePage : ApplicationPage
    {
        public GameWorld World;
        string _mapPath;
        string _startPointName;

        public IngamePage(string mapPath, string startPointName)
        {
            _mapPath = mapPath;
            _startPointName = startPointName;
        }
        public override void Initialize()
        {
            World world = new World(Vector2.Zero);
            World = GameWorld.LoadFromFile(world, GamePageManager.Game, null, new string[] { "Content", "Maps", _mapPath });
            // The start-point name may be null, as TitlePage passes it, and is handed to
            // GameWorld.Init unchanged.
            World.Init(this, _startPointName);
        }

        public override void UnloadPage()
        {
            World.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            World.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            World.Update(gameTime);
        }
    }
}
