/*
 * Drives the level editor through GameTest's simulated keys and clicks, with each test body
 * running on the game's thread through fixture.Run. NewEditor opens the editor and fixes a border.
 * Choose steps the shared piece picker to the right. SaveAndRead saves with F5 and returns the
 * file's lines: the settings line first, then one line per piece. Tests check the pieces in
 * Game.Components and the saved lines. Tests that move the picker step it on to a total of Pieces,
 * which wraps back to the first piece.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyGameEngine.LevelTools;
using PolyGameEngine.Tools;
using PolyMorph.CustomGamePieces;
using PolyMorph.LevelEditor;
using Xunit;

namespace PolyMorph.Tests
{
    /// <summary>
    /// The level editor as a user works it. The piece chosen with Left/Right stays chosen between tests,
    /// so each test starts and ends with the first piece (the big boulder) chosen.
    /// </summary>
    public class EditorTests : GameTest
    {
        public EditorTests(GameFixture fixture) : base(fixture) { }

        /// <summary>
        /// Positions in the editor's piece list, counted in Right taps from the first piece. Pieces
        /// is the list's length, so k Rights followed by Pieces - k Rights land on the first piece
        /// again.
        /// </summary>
        const int StoneIndex = 7, PlankIndex = 16, StartIndex = 20, FinIndex = 21, TeleportIndex = 22, Pieces = 24;

        void NewEditor()
        {
            PhysicsGame.gamestate = GameState.Editor;
            Level.EditMode();
            // Holding Right and Down together for 20 frames grows the border in both directions,
            // and Enter then ends border building, as the first test checks.
            Frames(20, Keys.Right, Keys.Down);
            Tap(Keys.Enter);
        }

        void Choose(int index)
        {
            // Steps are relative to the piece chosen now, because the choice persists between
            // calls and between tests.
            for (int i = 0; i < index; i++)
                Tap(Keys.Right);
        }

        string[] SaveAndRead()
        {
            // F5 saves under Level.currentLevel; the path goes into files so that GameTest.Dispose
            // deletes it after the test.
            Tap(Keys.F5);
            files.Add("Levels/" + Level.currentLevel + ".txt");
            return File.ReadAllLines(files[files.Count - 1]);
        }

        [Fact]
        public void TheArrowsAndEnterSizeTheLevelsBorder()
        {
            fixture.Run(() =>
            {
                PhysicsGame.gamestate = GameState.Editor;
                Level.EditMode();
                // Three frames of Right and two of Down give the 150 by 150 border asserted below.
                Frames(3, Keys.Right);
                Frames(2, Keys.Down);
                Assert.True(Level.BuildBorder);
                // Borders from earlier tests may still be components, so the count is taken before
                // Enter and the check is for exactly one more.
                int borders = Game.Components.OfType<Border>().Count();
                Tap(Keys.Enter);
                Assert.False(Level.BuildBorder);
                Assert.Equal(new Vector2(150, 150), Level.levelSize);
                Assert.Equal(borders + 1, Game.Components.OfType<Border>().Count());
            });
        }

        [Fact]
        public void AClickPlacesTheChosenPieceOnTheGridOrOffItWithCtrlAndARightClickDeletesIt()
        {
            fixture.Run(() =>
            {
                NewEditor();
                Choose(StoneIndex);
                // Without Ctrl the click snaps to the nearest cell centre, centres lying at 25
                // plus multiples of 50, so (140, 160) becomes (125, 175); with Ctrl the piece goes
                // exactly where clicked.
                Click(new Vector2(140, 160), 0);
                Click(new Vector2(333, 222), 0, Keys.LeftControl);
                Tile[] tiles = Game.Components.OfType<Tile>().ToArray();
                // Piece positions are in level coordinates: the screen point minus Level.Offset.
                Assert.Equal(new[] { new Vector2(125, 175) - Level.Offset, new Vector2(333, 222) - Level.Offset }, tiles.Select(t => t.position));
                // A right click in the snapped tile's cell deletes it, while one at (600, 400),
                // where nothing was placed, removes nothing.
                Click(new Vector2(140, 160), 2);
                Click(new Vector2(600, 400), 2);
                Assert.Equal(new[] { tiles[1] }, Game.Components.OfType<Tile>());
                // Skip(1) drops the settings line, leaving only the Ctrl-placed tile.
                Assert.Equal(new[] { "@Tile Stone " + tiles[1].position.X + " " + tiles[1].position.Y + " 0 2 Stone" }, SaveAndRead().Skip(1));
                Choose(Pieces - StoneIndex);
            });
        }

        [Fact]
        public void TheWheelTurnsThePieceAndSetsItsRpmAltReversesItAndAMiddleClickZeroesIt()
        {
            fixture.Run(() =>
            {
                NewEditor();
                // Rotation is reset and a middle click zeroes the rpm, so the first wheel notch
                // starts from zero.
                Level.rotation = 0;
                Click(Vector2.Zero, 1);
                Tap(Keys.Left);
                // Left from the first piece wraps to the last, so PlankIndex + 1 Rights land on
                // the plank: 23 + 17 = 40, and 40 - 24 = 16.
                Choose(PlankIndex + 1);
                // ScrollWheelValue is cumulative, so adding 120 to the current value is one notch
                // up, seen on the next frame.
                fixture.Mouse = new MouseState(0, 0, fixture.Mouse.ScrollWheelValue + 120, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
                Frames(1);
                Click(new Vector2(425, 225), 0);
                // Alt is only tapped and is not held during the click, yet the next plank placed
                // is reversed.
                Tap(Keys.LeftAlt);
                Click(new Vector2(425, 325), 0);
                Click(new Vector2(0, 0), 1);
                Click(new Vector2(425, 425), 0);
                string[] planks = SaveAndRead().Where(line => line.StartsWith("@RoundRobin Plank")).ToArray();
                // Skip(4) passes the tag, the name, x and y. The first of the next four fields
                // reads 2 after one notch, -2 after Alt and 0 after the middle click.
                Assert.Equal(new[] { "2 1 5 5", "-2 1 5 5", "0 1 5 5" }, planks.Select(line => string.Join(" ", line.Split(' ').Skip(4).Take(4))));
                // One more Right chooses the piece after the plank, a RoundRobin whose GPID is not
                // Plank.
                Tap(Keys.Right);
                fixture.Mouse = new MouseState(0, 0, fixture.Mouse.ScrollWheelValue + 120, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
                Frames(1);
                Tap(Keys.LeftAlt);
                Click(new Vector2(725, 325), 0);
                // A Func rather than a variable, because F6 loading replaces the components and
                // each call must find the current piece.
                Func<RoundRobin> robin = () => Game.Components.OfType<RoundRobin>().Single(piece => piece.GPID != "Plank");
                float placed = robin().rotation;
                Frames(30);
                Assert.True(robin().rotation < placed, "an anticlockwise rpm turns it anticlockwise");
                SaveAndRead();
                // F6 then Enter loads the level just saved back in.
                Tap(Keys.F6);
                Tap(Keys.Enter);
                placed = robin().rotation;
                Frames(30);
                Assert.True(robin().rotation < placed, "and so it does when loaded");
                Choose(Pieces - PlankIndex - 1);
            });
        }

        [Fact]
        public void TwoClicksPlaceATeleportersEntryAndExit()
        {
            fixture.Run(() =>
            {
                NewEditor();
                Choose(TeleportIndex);
                // The first click only records the entry; no Teleporter exists until the second
                // click sets the exit.
                Click(new Vector2(125, 125), 0);
                Assert.Empty(Game.Components.OfType<Teleporter>());
                Click(new Vector2(325, 125), 0);
                Teleporter teleporter = Assert.Single(Game.Components.OfType<Teleporter>());
                // The piece sits at the entry, the first click's point in level coordinates.
                Assert.Equal(new Vector2(125, 125) - Level.Offset, teleporter.position);
                Assert.Contains("@Teleporter " + teleporter.position.X + " " + teleporter.position.Y, SaveAndRead()[1]);
                Choose(Pieces - TeleportIndex);
            });
        }

        [Fact]
        public void F1TriesTheLevelWithTheBallFromTheStartAndTheFinishOrF1ReturnsToEditing()
        {
            fixture.Run(() =>
            {
                NewEditor();
                Choose(StartIndex);
                Click(new Vector2(225, 225), 0);
                Vector2 start = new Vector2(225, 225) - Level.Offset;
                // F1 leaves editor mode and drops the ball at the start; within the tap's two
                // frames it moves less than 2 pixels, and Level.PlayerPosition follows it.
                Tap(Keys.F1);
                Assert.False(Level.editorMode);
                Assert.InRange(Vector2.Distance(start, Ball.position), 0, 2);
                Assert.Equal(Ball.position, Level.PlayerPosition);
                Tap(Keys.F1);
                Assert.True(Level.editorMode);
                // Returning to the editor removes the ball.
                Assert.Empty(Game.Components.OfType<CircleUnit>());
                Choose(FinIndex - StartIndex);
                // The finish goes on the very cell of the start; the test checks only that within
                // three frames of F1 the editor is back with no ball left.
                Click(new Vector2(225, 225), 0);
                Tap(Keys.F1);
                Frames(3);
                Assert.True(Level.editorMode);
                Assert.Empty(Game.Components.OfType<CircleUnit>());
                Choose(Pieces - FinIndex);
            });
        }

        [Fact]
        public void TheNumpadScrollsAndChangesTheBackgroundAndCtrlArrowsChangeGravity()
        {
            fixture.Run(() =>
            {
                NewEditor();
                // The screen offset is zeroed so that Level.Offset starts from zero. Ten frames of
                // NumPad6 and five of NumPad2 give (-50, -25), 5 pixels a frame in each held
                // direction.
                GamePiece._ScreenOffset = Vector2.Zero;
                Frames(10, Keys.NumPad6);
                Frames(5, Keys.NumPad2);
                Assert.Equal(new Vector2(-50, -25), Level.Offset);
                // Two NumPad9 taps and one NumPad7 leave the background field, index 5 of the
                // settings line, at 1.
                Tap(Keys.NumPad9);
                Tap(Keys.NumPad9);
                Tap(Keys.NumPad7);
                Frames(10, Keys.LeftControl, Keys.Up);
                string[] settings = SaveAndRead()[0].Split(' ');
                Assert.Equal("1", settings[5]);
                // Ten frames of Ctrl+Up bring the gravity field, index 2, to 3, compared to three
                // places as a float; one frame of Ctrl+NumPad5 then sets it to 4.
                Assert.Equal(3, float.Parse(settings[2]), 3);
                Frames(1, Keys.LeftControl, Keys.NumPad5);
                Assert.Equal("4", SaveAndRead()[0].Split(' ')[2]);
            });
        }

        [Fact]
        public void F6LoadsTheCurrentLevelToSaveAgainAndF12ClearsIt()
        {
            fixture.Run(() =>
            {
                // Floor(475, 25, 775) writes 16 tiles at x = 25, 75 … 775, numbered 0 to 15 in
                // their last field.
                Write("Edit", "@LevelSettings 0 4 175 125 0 800 500", Floor(475, 25, 775));
                NewEditor();
                Level.currentLevel = "Edit";
                // F6 then Enter loads Level.currentLevel, here the file just written.
                Tap(Keys.F6);
                Tap(Keys.Enter);
                Assert.Equal(16, Game.Components.OfType<Tile>().Count());
                Choose(StoneIndex);
                Click(new Vector2(225, 225), 0);
                // The stone placed at (225, 225) is removed again, so the save holds only loaded
                // tiles.
                Click(new Vector2(225, 225), 2);
                // Ctrl with a right click hits the floor tile at level x 75 exactly; adding
                // Level.Offset turns that level point into a screen point.
                Click(new Vector2(75, 475) + Level.Offset, 2, Keys.LeftControl);
                Write("Level" + (Directory.GetFiles("Levels").Length + 1), "@LevelSettings 0 4 75 75 0 800 500");
                string[] saved = SaveAndRead();
                // The settings line keeps the loaded values, and each tile keeps the number it was
                // loaded with, so after the tile at 75 is deleted the first two read 0 then 2, and
                // 15 tiles remain.
                Assert.Equal(new[] { "@LevelSettings", "0", "4", "175", "125" }, saved[0].Split(' ').Take(5));
                Assert.Equal(new[] { "@Tile Stone 25 475 0 0 Stone", "@Tile Stone 125 475 0 2 Stone" }, saved.Skip(1).Take(2));
                Assert.Equal(15, saved.Length - 1);
                Choose(Pieces - StoneIndex);
                // F12 clears every tile and starts border building again.
                Tap(Keys.F12);
                Assert.Empty(Game.Components.OfType<Tile>());
                Assert.True(Level.BuildBorder);
            });
        }
    }
}
