/*
 * Base for the menu screens. update reads InputMan, wraps the selection around the list, and hands
 * Enter to Choose or Escape to Back, which subclasses override. draw clears the screen, then
 * centres the title and items, shrinking the text to fit.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    /// <summary>
    /// A title over a list of lines; Up/Down choose one when selectable, Enter takes it, Escape goes back.
    /// </summary>
    public abstract class Menu
    {
        protected Viewport viewport;
        protected SpriteFont font;
        protected string title;
        protected string[] items;
        protected int selected;
        protected bool selectable = true;

        protected Menu(Viewport viewport, SpriteFont font, string title, params string[] items)
        {
            this.viewport = viewport;
            this.font = font;
            this.title = title;
            this.items = items;
        }

        public void update()
        {
            // A second InputMan.Update in the same frame would make the old and new states equal,
            // so OnPress would never fire.
            InputMan.Update();
            int count = items == null ? 0 : items.Length;
            if (selectable && count > 0)
            {
                if (InputMan.OnPress(Keys.Up))
                    selected--;
                if (InputMan.OnPress(Keys.Down))
                    selected++;
                // The double modulo keeps a negative index in range; with 3 items, -1 gives ((-1 %
                // 3) + 3) % 3 = 2, the last item.
                selected = ((selected % count) + count) % count;
            }
            // Enter is ignored on an empty list, so Choose never gets an index; Escape is checked
            // only when Enter did not choose.
            if (InputMan.OnPress(Keys.Enter) && count > 0)
                Choose(selected);
            else if (InputMan.OnPress(Keys.Escape))
                Back();
        }

        protected virtual void Choose(int index)
        {
            Back();
        }

        protected virtual void Back()
        {
        }

        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.GraphicsDevice.Clear(Color.Black);
            string[] lines = items ?? new string[0];
            float line = font.LineSpacing;
            float width = lines.Select(s => font.MeasureString(s).X).Concat(new[] { font.MeasureString(title).X }).Max();
            // Scale never exceeds 1. It shrinks so the lines plus three line heights fit the
            // height, and the widest line fits within 95% of the width.
            float scale = Math.Min(1f, Math.Min(viewport.Height / ((lines.Length + 3) * line), viewport.Width * 0.95f / width));
            float y = (viewport.Height - (lines.Length + 2) * line * scale) / 2;
            DrawCentred(spriteBatch, title, y, scale, Color.Orange);
            for (int i = 0; i < lines.Length; i++)
                DrawCentred(spriteBatch, lines[i], y + (i + 2) * line * scale, scale, selectable && i == selected ? Color.Yellow : Color.White);
        }

        void DrawCentred(SpriteBatch spriteBatch, string text, float y, float scale, Color color)
        {
            float x = (viewport.Width - font.MeasureString(text).X * scale) / 2;
            spriteBatch.DrawString(font, text, new Vector2((int)x, (int)y), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
