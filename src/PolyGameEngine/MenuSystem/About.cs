/*
 * A fixed, non-selectable text page. Enter still reaches Choose, whose base calls Back, so Enter
 * and Escape both return to the main menu.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine.Tools;

namespace PolyGameEngine.MenuSystem
{
    public class About : Menu
    {
        public About(ContentManager content, Viewport viewport, SpriteFont font)
            : base(viewport, font, "About",
                "PolyMorph, a 2D physics puzzle game.",
                "Roll the ball through the level to the finish,",
                "changing what it is made of on the way.",
                "",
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
