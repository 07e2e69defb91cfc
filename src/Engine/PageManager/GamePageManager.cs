/*
 * Keeps a stack of pages in which only active pages update, while all pages are drawn in list
 * order, so the last page draws on top. AddPage initializes and activates a page at once, but the
 * page is appended only at the start of the next Update, after any requested clear. RemovePage
 * unloads a page and reactivates the one below when the top page is removed.
 */
using System.Collections.Generic;
using System.Linq;
using LD27.Pages;
using LD27;
using Microsoft.Xna.Framework;

namespace LD27.Engine.PageManager
{
    public class GamePageManager : DrawableGameComponent
    {
        private readonly Game _game;

        private bool _clearPages = false;
        private ApplicationPage _pageToAdd = null;

        public readonly List<ApplicationPage> Pages = new List<ApplicationPage>();

        public GamePageManager(Game game) : base(game)
        {
        }

        new public Game1 Game
        {
            get
            {
                return base.Game as Game1;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            foreach (var page in Pages)
            {
                page.Draw(gameTime);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (_clearPages)
            {
                Pages.Clear();
                _clearPages = false;
            }

            if (_pageToAdd != null)
            {
                Pages.Add(_pageToAdd);
                _pageToAdd = null;
            }

            base.Update(gameTime);
            
            // ToArray lets a page remove pages during its own update without breaking the loop.
            foreach (var page in Pages.Where(o => o.State == PageState.Active).ToArray())
            {
                page.Update(gameTime);
            }
        }

        public void AddPage(ApplicationPage page, bool removePrevious)
        {
            page.GamePageManager = this;
            page.Initialize();
            page.State = PageState.Active;

            if (removePrevious)
            {
                // Removing from the front means the removed page is never the top of a longer
                // list, so no page is brought back to the foreground.
                foreach (var tPage in Pages.ToArray())
                    RemovePage(tPage);

                _clearPages = true;
            }
            else
            {
                foreach (var tPage in Pages)
                {
                    if(tPage.State == PageState.Active)
                        tPage.OnGoToBackground();
                    tPage.State = PageState.Inactive;
                }
            }

            // Only one page can wait here. A second AddPage before the next Update replaces the
            // first, which then never joins the list.
            _pageToAdd = page;

        }

        public void RemovePage(ApplicationPage page)
        {
            int index = Pages.IndexOf(page);

            if (index == -1)
                return;

            page.UnloadPage();
            page.State = PageState.Unloaded;

            if (Pages.Count - 1 == index && Pages.Count > 1)
            {
                ApplicationPage aboveApplicationPage = Pages[Pages.Count - 2];
                aboveApplicationPage.OnGoToForeground();
                aboveApplicationPage.State = PageState.Active;
            }

            Pages.Remove(page);
        }
    }
}
