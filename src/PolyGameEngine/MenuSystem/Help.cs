/*
 * Lists the controls as a non-selectable page, where Enter and Escape both lead to Back and the
 * main menu. Only the first font passed in is used, and the content manager is not used.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    public class Help : Menu
    {
        public Help(ContentManager content, Viewport viewport, SpriteFont[] fonts)
            : base(viewport, fonts[0], "Help",
                "Play: Left/Right roll, Space jump, Escape pause", "",
                "Editor: arrows + Enter size the border, Left/Right choose a piece",
                "Click places it (Ctrl: off the grid), mouse wheel turns it and sets rpm",
                "Alt reverses rpm, middle click zeroes rpm, right click deletes",
                "Numpad 2/4/6/8 scroll, numpad 7/9 background",
                "Ctrl+Up/Down gravity, Ctrl+numpad 5 default gravity",
                "F5 save, F6 load, F12 reset, F1 test play and back", "",
                "F2: physics debug view, arrows move, PageUp/PageDown zoom", "",
                "Escape or Enter: back")
        {
            selectable = false;
        }

        protected override void Back()
        {
            PhysicsGame.gamestate = GameState.MainMenu;
        }
    }
}
