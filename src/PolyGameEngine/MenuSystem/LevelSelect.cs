/*
 * Shows level names as a selectable list. Choosing one sets the state to Game, then raises
 * LevelSelectedEvent with that name. Setting levels replaces the list and moves the selection back
 * to the first entry.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    public class LevelSelect : Menu
    {
        public event Action<string> LevelSelectedEvent;

        public LevelSelect(ContentManager content, Viewport viewport, SpriteFont[] fonts)
            : base(viewport, fonts[0], "Select Level")
        {
        }

        public string[] levels
        {
            get { return items; }
            set { items = value; selected = 0; }
        }

        protected override void Choose(int index)
        {
            PhysicsGame.gamestate = GameState.Game;
            LevelSelectedEvent?.Invoke(items[index]);
        }

        protected override void Back()
        {
            PhysicsGame.gamestate = GameState.MainMenu;
        }
    }
}
