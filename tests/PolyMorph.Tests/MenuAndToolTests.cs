/*
 * Drives the menus, the pause menu, the debug view, the sounds and the level files through key
 * taps on the shared game. MainMenuItem starts from the main menu's current choice, moves down and
 * presses Enter, so each step counts from where the last one left off. Several tests set
 * PhysicsGame.gamestate directly to open a menu, then read the state it changes to.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;
using Xunit;

namespace PolyMorph.Tests
{
    /// <summary>
    /// The menus chosen with Up/Down and Enter, the pause menu, the debug view, the sounds and the level files.
    /// The main menu keeps its choice between tests, so each test leaves Play chosen.
    /// </summary>
    public class MenuAndToolTests : GameTest
    {
        public MenuAndToolTests(GameFixture fixture) : base(fixture) { }

        void MainMenuItem(int downs)
        {
            PhysicsGame.gamestate = GameState.MainMenu;
            for (int i = 0; i < downs; i++)
                Tap(Keys.Down);
            Tap(Keys.Enter);
        }

        [Fact]
        public void TheGameStartsAtTheMainMenuWithItsMusicLooping()
        {
            // StartState was read by GameFixture after the game's first frame, before any test
            // changed the state.
            Assert.Equal(GameState.MainMenu, fixture.StartState);
            Assert.NotNull(Level.Singleton);
            Assert.Equal(1, AudioMan.iLoop);
        }

        [Fact]
        public void PlayOpensLevel0WithTheBallOnTheFloor()
        {
            fixture.Run(() =>
            {
                PhysicsGame.gamestate = GameState.MainMenu;
                Tap(Keys.Enter);
                Assert.Equal(GameState.Game, PhysicsGame.gamestate);
                Assert.Equal("Level0", Level.currentLevel);
                // Sixty frames are one second of game time for the ball to fall and settle.
                Frames(60);
                Assert.InRange(Ball.position.Y, 420, 430);
            });
        }

        [Fact]
        public void TheMainMenuOpensTheEditorHelpAndAboutAndQuits()
        {
            fixture.Run(() =>
            {
                // From Play one Down opens the editor; from the editor two more reach Help, and
                // then one each reaches About and Quit.
                MainMenuItem(1);
                Assert.Equal(GameState.Editor, PhysicsGame.gamestate);
                Assert.True(Level.editorMode && Level.BuildBorder);
                MainMenuItem(2);
                Assert.Equal(GameState.Help, PhysicsGame.gamestate);
                Tap(Keys.Escape);
                Assert.Equal(GameState.MainMenu, PhysicsGame.gamestate);
                MainMenuItem(1);
                Assert.Equal(GameState.About, PhysicsGame.gamestate);
                Tap(Keys.Enter);
                Assert.Equal(GameState.MainMenu, PhysicsGame.gamestate);
                MainMenuItem(1);
                Assert.Equal(GameState.Quit, PhysicsGame.gamestate);
                // From Quit one more Down wraps to Play, which is pressed and left chosen.
                MainMenuItem(1);
            });
        }

        [Fact]
        public void SelectLevelListsTheLevelFilesAndPlaysTheChosenOne()
        {
            fixture.Run(() =>
            {
                // Level5 is 900 wide, so levelSize.X shows when it has been loaded.
                Write("Level5", "@LevelSettings 0 4 75 425 0 900 500", Floor(475, 25, 875));
                MainMenuItem(2);
                // The list's order is not fixed here, so up to ten entries are tried, one Down
                // further each time; the first pass only idles two frames with Keys.None.
                for (int i = 0; i < 10 && Level.levelSize.X != 900; i++)
                {
                    PhysicsGame.gamestate = GameState.SelectLevel;
                    Tap(i == 0 ? Keys.None : Keys.Down);
                    Tap(Keys.Enter);
                    Assert.Equal(GameState.Game, PhysicsGame.gamestate);
                }
                // Picked from the list, the level's name keeps its extension, while loadNext gives
                // the next number, Level6, without it.
                Assert.Equal("Level5.txt", Level.currentLevel);
                Write("Level6", "@LevelSettings 0 4 75 425 0 800 500");
                Level.loadNext();
                Assert.Equal("Level6", Level.currentLevel);
                PhysicsGame.gamestate = GameState.SelectLevel;
                Tap(Keys.Escape);
                Assert.Equal(GameState.MainMenu, PhysicsGame.gamestate);
                // With Levels moved aside, Select Level and Enter still reach play and a Levels
                // folder exists again, since it is deleted below; with that gone too, Play leaves
                // the game at the main menu.
                Directory.Move("Levels", "Levels.kept");
                try
                {
                    Tap(Keys.Enter);
                    Tap(Keys.Enter);
                    Frames(1);
                    Assert.Equal(GameState.Game, PhysicsGame.gamestate);
                    PhysicsGame.gamestate = GameState.MainMenu;
                    Tap(Keys.Up);
                    Tap(Keys.Up);
                    Directory.Delete("Levels", true);
                    Tap(Keys.Enter);
                    Assert.Equal(GameState.MainMenu, PhysicsGame.gamestate);
                }
                finally
                {
                    // The moved folder is put back even if an assertion fails.
                    if (Directory.Exists("Levels"))
                        Directory.Delete("Levels", true);
                    Directory.Move("Levels.kept", "Levels");
                }
            });
        }

        [Fact]
        public void EscapePausesPlayAndThePauseMenuResumesGoesToTheMainMenuOrQuits()
        {
            fixture.Run(() =>
            {
                Play("Pause", "@LevelSettings 0 4 75 425 0 800 500", Floor(475, 25, 775));
                Tap(Keys.Escape);
                Assert.Equal(GameState.PauseMenu, PhysicsGame.gamestate);
                // Enter on the pause menu's first item resumes; later, Down then Enter goes to the
                // main menu.
                Tap(Keys.Enter);
                Assert.Equal(GameState.Game, PhysicsGame.gamestate);
                Tap(Keys.Escape);
                Tap(Keys.Down);
                Tap(Keys.Enter);
                Assert.Equal(GameState.MainMenu, PhysicsGame.gamestate);
                PhysicsGame.gamestate = GameState.PauseMenu;
                // Opened by setting the state, the pause menu reaches Quit with one Up.
                Tap(Keys.Up);
                Tap(Keys.Enter);
                Assert.Equal(GameState.Quit, PhysicsGame.gamestate);
            });
        }

        [Fact]
        public void F2ShowsThePhysicsDebugViewAndItsCameraMoves()
        {
            fixture.Run(() =>
            {
                Play("Debug", "@LevelSettings 0 4 75 425 0 800 500", Floor(475, 25, 775));
                Tap(Keys.F2);
                Assert.True(Game.viewDebug);
                // Up and PageUp are held while the debug view shows; only the toggle is asserted.
                Frames(5, Keys.Up, Keys.PageUp);
                Tap(Keys.F2);
                Assert.False(Game.viewDebug);
            });
        }

        [Fact]
        public void EverySoundThePiecesPlayIsLoadedAndTheMenuMusicStartsAgainWhenItEnds()
        {
            fixture.Run(() =>
            {
                // Each cue the pieces use is played once; after the music is stopped, a single
                // frame restarts it.
                foreach (string cue in new[] { "Fail", "Finish", "Flare", "Pop", "Teleport" })
                    AudioMan.PlayCue(cue);
                AudioMan.music.Stop();
                Frames(1);
                Assert.Equal(SoundState.Playing, AudioMan.music.State);
            });
        }

        [Fact]
        public void ALevelBuiltInTheEditorSavesAsTheNextLevelFileAndLoadsBack()
        {
            fixture.Run(() =>
            {
                PhysicsGame.gamestate = GameState.Editor;
                Level.EditMode();
                // BuildLevel takes level text, here 16 floor tiles and one lava piece.
                Level.BuildLevel(Floor(475, 25, 775) + "\n@Lava LavaSprite 425 425 17");
                // Save names the file after the count of files in Levels, so with five files the
                // new one is Level5; the path is registered for deletion.
                string next = "Level" + Directory.GetFiles("Levels").Length;
                Level.Save();
                files.Add("Levels/" + next + ".txt");
                Assert.Equal(next, Level.currentLevel);
                // Play mode loads it back and adds the ball, which the text does not contain.
                Level.PlayMode(next);
                Assert.Equal(16, Game.Components.OfType<PolyGameEngine.GamePieces.Common.Tile>().Count());
                Assert.Single(Game.Components.OfType<PolyMorph.CustomGamePieces.Lava>());
                Assert.Single(Game.Components.OfType<CircleUnit>());
            });
        }
    }
}
