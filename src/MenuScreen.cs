using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// Base class for screens that hold a list of menu entries: up and down move the
    /// selection, select picks the entry and cancel backs out.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        List<string> menuEntries = new List<string>();
        int selectedEntry = 0;

        /// <summary>
        /// Shifts where the entries are drawn, from their place in the middle of the screen.
        /// </summary>
        protected int menuXOffset;
        protected int menuYOffset;

        /// <summary>
        /// The entries' text; derived screens fill it in their constructors.
        /// </summary>
        protected IList<string> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// The index of the highlighted entry.
        /// </summary>
        protected int SelectedEntry
        {
            get { return selectedEntry; }
        }

        public MenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            if (menuEntries.Count == 0)
                return;

            if (input.MenuUp)
            {
                selectedEntry--;
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.MenuDown)
            {
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            if (input.MenuSelect)
                OnSelectEntry(selectedEntry);
            else if (input.MenuCancel)
                OnCancel();
        }

        protected abstract void OnSelectEntry(int entryIndex);

        /// <summary>
        /// By default cancelling leaves the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The entries may have been rebuilt with fewer of them.
            if (selectedEntry >= menuEntries.Count)
                selectedEntry = Math.Max(0, menuEntries.Count - 1);
        }

        /// <summary>
        /// Draws the entries down the middle of the screen; they slide into place while the
        /// screen transitions.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(viewport.Width / 2 + menuXOffset, viewport.Height / 2 + 20 + menuYOffset);
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            double time = gameTime.TotalGameTime.TotalSeconds;
            float alpha = TransitionAlpha / 255f;

            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = IsActive && i == selectedEntry;
                // The selected entry pulses.
                float scale = isSelected ? 1 + (float)Math.Sin(time * 6) * 0.05f : 1;
                Color color = (isSelected ? Color.Yellow : Color.White) * alpha;
                Vector2 origin = new Vector2(font.MeasureString(menuEntries[i]).X / 2, 0);

                spriteBatch.DrawString(font, menuEntries[i], position + new Vector2(2, 2), Color.Black * alpha, 0, origin, scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, menuEntries[i], position, color, 0, origin, scale, SpriteEffects.None, 0);
                position.Y += font.LineSpacing + 10;
            }
            spriteBatch.End();
        }
    }
}
