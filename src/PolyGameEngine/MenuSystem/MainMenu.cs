/*
 * Item order matches the states array, so choosing an entry sets the state of the same index.
 * Play, Level Editor and Select Level then raise their events; Help, About and Quit only change
 * the state.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    public class MainMenu : Menu
    {
        /// <summary>
        /// Index i here is the state for menu item i, so both lists must stay in the same order.
        /// </summary>
        static readonly GameState[] states = { GameState.Game, GameState.Editor, GameState.SelectLevel, GameState.Help, GameState.About, GameState.Quit };

        public event Action PlayGameSelectedEvent;
        public event Action EditorSelectedEvent;
        public event Action SelectLevelSelectedEvent;

        public MainMenu(ContentManager content, Viewport viewport, SpriteFont[] fonts)
            : base(viewport, fonts[0], "PolyMorph", "Play", "Level Editor", "Select Level", "Help", "About", "Quit")
        {
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            draw(spriteBatch);
        }

        protected override void Choose(int index)
        {
            PhysicsGame.gamestate = states[index];
            if (index == 0) PlayGameSelectedEvent?.Invoke();
            if (index == 1) EditorSelectedEvent?.Invoke();
            if (index == 2) SelectLevelSelectedEvent?.Invoke();
        }
    }
}
