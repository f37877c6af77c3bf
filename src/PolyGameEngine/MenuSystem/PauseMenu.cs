/*
 * On this pause screen, Resume restores the state saved when Escape was pressed, and the other
 * items go to the main menu or quit. The selection goes back to Resume for next time.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    public class PauseMenu : Menu
    {
        public PauseMenu(ContentManager content, Viewport viewport, SpriteFont[] fonts)
            : base(viewport, fonts[0], "Paused", "Resume", "Main Menu", "Quit")
        {
        }

        protected override void Choose(int index)
        {
            PhysicsGame.gamestate = index == 0 ? PhysicsGame.pausedGamestate : index == 1 ? GameState.MainMenu : GameState.Quit;
            selected = 0;
        }
    }
}
