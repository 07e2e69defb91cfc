/*
 * Defines the abstract base for pages run by a GamePageManager. Subclasses must supply
 * initialization, unloading, drawing and per-frame updating, and may override the background and
 * foreground hooks. Each page stores its state and its owning manager in plain settable fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine.PageManager
{
    public abstract class ApplicationPage
    {
        #region Properties (2)

        public PageState State
        {
            get { return this.state; }
            set { this.state = value; }
        }
        public GamePageManager GamePageManager
        {
            get { return this.gamePageManager; }
            set { this.gamePageManager = value; }
        }
        PageState state;
        GamePageManager gamePageManager;

        #endregion

        #region Methods (6)

        // Public Methods (6) 

        public abstract void Initialize();
        public abstract void UnloadPage();
        public abstract void Draw(GameTime gameTime);
        public abstract void Update(GameTime gameTime);
        /// <summary>
        /// Empty by default, so subclasses override it only if they need to react to this
        /// transition.
        /// </summary>
        public virtual void OnGoToBackground()
        {

        }
        public virtual void OnGoToForeground()
        {

        }

        #endregion

    }
}
