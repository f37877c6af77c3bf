/*
 * Base Game that updates InputMan every frame, sends an Escape press to the pause menu after
 * saving the current state for Resume, and toggles viewDebug on F2. gamestate and pausedGamestate
 * are static, so menus change them without a game reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PolyGameEngine.Tools
{
    /// <summary>
    /// The game's base: graphics, fonts, background, the game state, Escape to the pause menu and F2 for the physics debug view.
    /// </summary>
    public class PhysicsGame : Game
    {
        public static GameState gamestate = GameState.MainMenu;
        public static GameState pausedGamestate;
        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public SpriteFont[] Fonts = new SpriteFont[1];
        public Texture2D Background;
        public bool viewDebug;

        public PhysicsGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void LoadContent()
        {
            // spriteBatch exists only after LoadContent; pieces copy it when constructed, so
            // pieces built earlier hold null.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            InputMan.Update();
            if (InputMan.OnPress(Keys.Escape))
            {
                pausedGamestate = gamestate;
                gamestate = GameState.PauseMenu;
            }
            if (InputMan.OnPress(Keys.F2))
                viewDebug = !viewDebug;
            base.Update(gameTime);
        }
    }
}
