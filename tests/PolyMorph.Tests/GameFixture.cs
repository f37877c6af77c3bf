using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;
using Xunit;

namespace PolyMorph.Tests
{
    /// <summary>
    /// One Game1 for all tests, run frame by frame on its own thread (its window's GL context lives there),
    /// with the keyboard and mouse that InputMan reads set by the tests.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        /// <summary>
        /// Actions run one at a time, in order, on the game thread.
        /// </summary>
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        public Game1 Game;
        public GameState StartState;
        public KeyboardState Keyboard;
        public MouseState Mouse;

        public GameFixture()
        {
            // The loop, and so the thread, ends only after CompleteAdding.
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            // InputMan reads these fields, so the tests set the keyboard and mouse by assigning
            // them.
            InputMan.ReadKeyboard = () => Keyboard;
            InputMan.ReadMouse = () => Mouse;
            Run(() =>
            {
                Game = new Game1();
                // Keeps MonoGame from sleeping between frames while the window lacks focus.
                Game.InactiveSleepTime = TimeSpan.Zero;
                Game.RunOneFrame();
                // Taken before any test changes the state, for the start-up test.
                StartState = PhysicsGame.gamestate;
            });
        }

        /// <summary>
        /// Blocks the caller until the action has run on the game thread. The action's exception is
        /// rethrown here with its own stack trace. Calling Run from inside an action would wait on
        /// itself forever.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void Dispose()
        {
            // The game is disposed on the thread that made it, before that thread stops.
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    /// <summary>
    /// Every test class in this collection shares the one fixture, and xUnit runs them one after
    /// another.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// What the tests do as a player would: frames with keys held, key taps, clicks, and levels started from their text.
    /// </summary>
    [Collection("Game")]
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> files = new List<string>();
        protected readonly GameFixture fixture;
        protected Game1 Game { get { return fixture.Game; } }
        /// <summary>
        /// The level is a singleton, so state left by one test carries into the next.
        /// </summary>
        protected Level Level { get { return Level.Singleton; } }

        protected GameTest(GameFixture fixture)
        {
            this.fixture = fixture;
            // Clears input held over from the last test, then runs one main-menu frame so each
            // test starts from the same state.
            fixture.Keyboard = new KeyboardState();
            fixture.Mouse = new MouseState();
            fixture.Run(() =>
            {
                PhysicsGame.gamestate = GameState.MainMenu;
                Frames(1);
            });
        }

        /// <summary>Runs frames of exactly one update each (1/60 s of game time) with these keys held.</summary>
        protected void Frames(int count, params Keys[] keys)
        {
            // The keys are held for every frame of the run and released afterward.
            fixture.Keyboard = new KeyboardState(keys);
            for (int i = 0; i < count; i++)
            {
                // Resetting the elapsed time first makes each RunOneFrame a single update.
                Game.ResetElapsedTime();
                Game.RunOneFrame();
            }
            fixture.Keyboard = new KeyboardState();
        }

        protected void Tap(params Keys[] keys)
        {
            // The release frame lets the next Tap of the same key count as a new press.
            Frames(1, keys);
            Frames(1);
        }

        /// <summary>Moves the mouse there and presses a button (0 left, 1 middle, 2 right) for a frame, with these keys held.</summary>
        protected void Click(Vector2 at, int button, params Keys[] keys)
        {
            // The array starts all Released, the enum's zero value.
            ButtonState[] buttons = new ButtonState[3];
            buttons[button] = ButtonState.Pressed;
            // The wheel value is kept, so only the button changes.
            fixture.Mouse = new MouseState((int)at.X, (int)at.Y, fixture.Mouse.ScrollWheelValue, buttons[0], buttons[1], buttons[2], ButtonState.Released, ButtonState.Released);
            Frames(1, keys);
            // The second frame releases the button at the same spot.
            fixture.Mouse = new MouseState((int)at.X, (int)at.Y, fixture.Mouse.ScrollWheelValue, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Frames(1, keys);
        }

        /// <summary>Writes a level file into Levels/ (removed after the test) and plays it, as Select Level does.</summary>
        protected void Play(string name, params string[] lines)
        {
            Write(name, lines);
            PhysicsGame.gamestate = GameState.Game;
            Level.PlayMode(name);
        }

        protected void Write(string name, params string[] lines)
        {
            files.Add("Levels/" + name + ".txt");
            File.WriteAllLines(files[files.Count - 1], lines);
        }

        /// <summary>A row of stone tiles, their top at y - 25.</summary>
        protected static string Floor(int y, int fromX, int toX)
        {
            List<string> tiles = new List<string>();
            // Inclusive of toX in steps of 50, numbering tiles 0 up: Floor(475, 25, 775) gives 16
            // tiles.
            for (int x = fromX; x <= toX; x += 50)
                tiles.Add("@Tile Stone " + x + " " + y + " 0 " + tiles.Count + " Stone");
            return string.Join("\n", tiles);
        }

        public void Dispose()
        {
            foreach (string file in files)
                File.Delete(file);
        }

        protected T Piece<T>() where T : GamePiece
        {
            return Game.Components.OfType<T>().First();
        }

        protected CircleUnit Ball { get { return Piece<CircleUnit>(); } }
    }
}
