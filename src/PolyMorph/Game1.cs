/*
 * The top-level game, which runs either the physics level (in play or editor mode) or one of the
 * menus, chosen by gamestate on each Update and Draw. Initialize builds one Level and five menus
 * and subscribes to menu events that start play, open the editor or fill the level list. Level
 * names come from the entries of the Levels folder under the directory that was current at
 * start-up, and the placeholder "No Levels In Folder" marks an empty list, which FileHandler.Load
 * also recognises. Audio is set up in Initialize, and its loop is updated every frame in every
 * state.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PolyMorph.LevelEditor;
using PolyGameEngine.Tools;
using PolyGameEngine.MenuSystem;

namespace PolyMorph
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : PhysicsGame
    {
        //---MenuSystem---
        private static string workingDir = Directory.GetCurrentDirectory();
        
        private About AboutMenu;
        private Help HelpMenu;
        private LevelSelect LevelSelectMenu;
        private MainMenu MainMenu;
        private PauseMenu PauseMenu;
        //-------------------
        //stuff form levelEditor
        Level levelTest;
        
        public Game1() : base() {
            
          

    }
    

        

        

        

        

        protected override void Initialize() {
            base.Initialize();
            levelTest = new Level(this);
            
            // The menus read Fonts, which LoadContent fills at index 0, so they are built after
            // base.Initialize, which in XNA calls LoadContent.
            AboutMenu = new About(base.Content, base.GraphicsDevice.Viewport, Fonts[0]);
            HelpMenu = new Help(base.Content, base.GraphicsDevice.Viewport, Fonts);
            LevelSelectMenu = new LevelSelect(base.Content, base.GraphicsDevice.Viewport, Fonts);
            MainMenu = new MainMenu(base.Content, base.GraphicsDevice.Viewport, Fonts);
            PauseMenu = new PauseMenu(base.Content, base.GraphicsDevice.Viewport, Fonts);
            MainMenu.PlayGameSelectedEvent += PlayMenuSelected;
            MainMenu.EditorSelectedEvent += EditorSelected;
            MainMenu.SelectLevelSelectedEvent += SelectLevelMenuSelected;
            LevelSelectMenu.LevelSelectedEvent += LevelSelected;

            AudioMan.Initialize(this);
            AudioMan.LoadSounds();
            AudioMan.PauseMusicOn();
            
        }
         

       
        protected override void LoadContent() {
            Fonts[0] = Content.Load<SpriteFont>("font");
            base.LoadContent();
        }

        
        protected override void UnloadContent() {}

       
        protected override void Update(GameTime gameTime) {
            //---MENU SYSTEM---
            if (gamestate == GameState.Editor || gamestate == GameState.Game)
                base.Update(gameTime);
            // These are separate ifs, so a state change made by a menu earlier in this call is
            // acted on by a later check in the same frame.
            if (gamestate == GameState.MainMenu) MainMenu.update();
            if (gamestate == GameState.PauseMenu) PauseMenu.update();
            if (gamestate == GameState.SelectLevel) LevelSelectMenu.update();
            if (gamestate == GameState.Help) HelpMenu.update();
            if (gamestate == GameState.About) AboutMenu.update();
            if (gamestate == GameState.Quit) {
                // Checked after the menus, so a Quit chosen in a menu exits within the same call.
                base.Exit();
            }

            // Runs every frame while iLoop is 1, whatever the gamestate.
            if (AudioMan.iLoop == 1)
                AudioMan.updateLoop();
        }

        //------------------
        protected override void Draw(GameTime gameTime) {
            // One Begin/End pair wraps all drawing, so the menus and the level pieces share the
            // same batch settings.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            if (gamestate == GameState.Editor || gamestate == GameState.Game) {
                // With viewDebug on, the screen is neither cleared nor given the background.
                if (!viewDebug) {
                    GraphicsDevice.Clear(Color.Black);
                    // The background is stretched to the level size and shifted by the screen
                    // offset, so it scrolls with the pieces.
                    if (Background != null)
                        spriteBatch.Draw(Background, new Rectangle((int)(PolyGameEngine.GamePieces.GamePiece._ScreenOffset.X), (int)(PolyGameEngine.GamePieces.GamePiece._ScreenOffset.Y), (int)(Level.levelSize.X), (int)(Level.levelSize.Y)), Color.White);
                }
                
                base.Draw(gameTime);
            }
            if (gamestate == GameState.MainMenu) MainMenu.Draw(spriteBatch);
            if (gamestate == GameState.PauseMenu) PauseMenu.draw(spriteBatch);
            if (gamestate == GameState.SelectLevel) LevelSelectMenu.draw(spriteBatch);
            if (gamestate == GameState.Help) HelpMenu.draw(spriteBatch);
            if (gamestate == GameState.About) AboutMenu.draw(spriteBatch);
            spriteBatch.End();
        }
        public void PlayMenuSelected() {
            string[] files;
            if (Directory.Exists(workingDir + @"/Levels/"))
                files = Directory.GetFileSystemEntries(workingDir + @"/Levels/");
            else {
                // A missing folder is created, and the list is set to the placeholder, which sends
                // the player back to the main menu.
                Directory.CreateDirectory(workingDir + @"/Levels/");
                files = new string[] { "No Levels In Folder" };
            }

            for (int i = 0; i < files.Length; i++) {
                // "/Levels/" has 8 characters, so index + 8 is where the entry name starts. For
                // example, "/game/Levels/Level2.txt" becomes "Level2.txt", and entries without
                // that text keep their full path.
                int index = files[i].IndexOf("/Levels/");
                if (index >= 0)
                    files[i] = files[i].Substring(index + 8);

            }
            // A folder that exists but is empty also gives the placeholder.
            if (files.Length == 0)
                files = new string[] { "No Levels In Folder"};
            LevelSelectMenu.levels = files;
            // Play starts only when at least one real entry exists, and no level name is passed
            // here.
            if (files[0] != "No Levels In Folder")
            levelTest.PlayMode();
            else gamestate= GameState.MainMenu;
        }

        public void EditorSelected() {
            levelTest.EditMode();
        }

        public void LevelSelected(String Name) {
            levelTest.PlayMode(Name);
        }


        public void SelectLevelMenuSelected() {
            // CreateDirectory does nothing when the folder already exists, so this ensures the
            // folder exists without a separate check.
            Directory.CreateDirectory(workingDir + @"/Levels/");
            string[] files = Directory.GetFileSystemEntries(workingDir + @"/Levels/");
            for (int i = 0; i < files.Length; i++) {
                int index = files[i].IndexOf("/Levels/");
                files[i] = files[i].Substring(index + 8);

            }
            // The same placeholder rule as in PlayMenuSelected, but this method only fills the
            // list and starts nothing.
            if (files.Length == 0)
                files = new string[] { "No Levels In Folder" };
            LevelSelectMenu.levels = files;
        }
    }
}
