/*
 * Plays each game piece against the ball in a small level and checks the result, using the
 * GameTest helpers: Play loads a level from its lines, Frames advances the game a number of frames
 * with optional keys held, and Ball, Level and Piece read back live state. Each test body runs
 * through fixture.Run, and a test may call Play again to start over from a fresh level. Screen Y
 * grows downward, so a negative Velocity.Y means the ball is rising.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyGameEngine.Tools;
using PolyMorph.CustomGamePieces;
using PolyMorph.LevelEditor;
using Xunit;

namespace PolyMorph.Tests
{
    /// <summary>
    /// Each piece in play, in a level file the test writes and the game loads.
    /// </summary>
    public class PieceTests : GameTest
    {
        public PieceTests(GameFixture fixture) : base(fixture) { }

        /// <summary>
        /// Each access builds a new Material and loads the texture again, so a test that uses Steel
        /// twice gets two separate instances.
        /// </summary>
        Material Steel { get { return new Material(Game.Content.Load<Texture2D>("Materials/Steel"), "Steel", 0.8f, 0.2f); } }

        [Fact]
        public void TheBallRollsWithTheArrowsJumpsWithSpaceAndTheCameraFollowsIt()
        {
            fixture.Run(() =>
            {
                Play("Roll", "@LevelSettings 0 4 700 425 0 2000 500", Floor(475, 25, 1975));
                // The first five frames let the ball settle on the floor before any key is
                // pressed.
                Frames(5);
                Frames(90, Keys.Right);
                // The ball starts at X 700 and must travel 60 to 300 to the right in 90 frames,
                // and a changed rotation shows it rolled rather than slid.
                Assert.InRange(Ball.position.X, 760, 1000);
                Assert.NotEqual(0, Ball.rotation);
                // A negative screen offset means the camera has scrolled right, and the ball's
                // on-screen X must still fall inside the viewport.
                Assert.True(GamePiece._ScreenOffset.X < 0);
                Assert.InRange(Ball.position.X + GamePiece._ScreenOffset.X, 0, Level.viewport.X);
                Frames(10, Keys.Space);
                Assert.True(Ball.Velocity.Y < 0);
                Assert.False(Ball.canJump);
            });
        }

        [Fact]
        public void TheLevelsBorderKeepsTheBallInside()
        {
            fixture.Run(() =>
            {
                Play("Border", "@LevelSettings 0 4 75 425 0 300 500", Floor(475, 25, 275));
                Frames(150, Keys.Right);
                // The upper bound works out to 300 - 10 - 23 + 0.5 = 267.5, so the ball must get
                // past 250 yet stop short of the level's right end at 300.
                Assert.InRange(Ball.position.X, 250, 300 - 10 - 23 + 0.5f);
            });
        }

        [Fact]
        public void AMaterialTileTurnsTheBallToItsMaterialAndRubberBounces()
        {
            fixture.Run(() =>
            {
                Play("Rubber", "@LevelSettings 0 4 75 300 0 800 500", "@MaterialTile Rubber 75 475 0 0 Rubber");
                float lowest = 0;
                bool bounced = false;
                // The ball is sampled every frame so that one rebound cannot fall between two
                // checks.
                for (int i = 0; i < 90; i++)
                {
                    Frames(1);
                    // Because Y grows downward, lowest holds the deepest point reached so far. For
                    // example, with a deepest point of 470, a later Y of 445 is more than 20 above
                    // it and counts as a bounce.
                    lowest = Math.Max(lowest, Ball.position.Y);
                    bounced |= Ball.position.Y < lowest - 20;
                }
                Assert.Equal("Rubber", Ball.material.Identifier);
                Assert.Equal(1f, Ball.body.Friction);
                Assert.True(bounced);
            });
        }

        [Fact]
        public void AFanPushesTheBallTheWayItIsTurnedButNotSteel()
        {
            fixture.Run(() =>
            {
                Play("Fan", "@LevelSettings 0 4 125 475 0 800 500", "@Fan FanSprite 75 475 90 0");
                Frames(10);
                Assert.True(Ball.Velocity.X > 50);
                // The level is loaded again so the steel run starts from the same state as the
                // first run, with nothing carried over.
                Play("Fan", "@LevelSettings 0 4 125 475 0 800 500", "@Fan FanSprite 75 475 90 0");
                Ball.ChangeMaterial(Steel);
                Frames(10);
                // With a precision of 1, the two values only have to match to one decimal place.
                Assert.Equal(0, Ball.Velocity.X, 1);
            });
        }

        [Fact]
        public void AMagnetPullsOnlySteelAndAVacuumAllButSteel()
        {
            fixture.Run(() =>
            {
                // The two loops cover all four pairs of piece and material. The expected pull is
                // Magnet with steel, or Vacuum without steel. For example, Vacuum with steel false
                // gives false == false, which is true, so a pull is expected.
                foreach (string piece in new[] { "@Magnet Magnet 75 475 0 0", "@Vacuum Vacuum 75 475 0 0" })
                    foreach (bool steel in new[] { false, true })
                    {
                        Play("Pull", "@LevelSettings 0 0 75 405 0 800 500", piece);
                        if (steel)
                            Ball.ChangeMaterial(Steel);
                        Frames(5);
                        Assert.Equal(piece.StartsWith("@Magnet") == steel, Ball.Velocity.Y > 20);
                    }
            });
        }

        [Fact]
        public void WaterLiftsTheBallAndLeavesItSlipperyForThreeSeconds()
        {
            fixture.Run(() =>
            {
                Play("Water", "@LevelSettings 0 4 75 450 0 800 500", "@Water WaterSprite 75 475 0", Floor(475, 350, 450));
                Frames(30);
                Assert.True(Ball.Velocity.Y < -100);
                Assert.Equal(0f, Ball.friction);
                // Moves the ball onto the floor at the far right, away from the water, so any
                // slipperiness that remains must come from a timer rather than from touching the
                // water.
                Ball.position = new Vector2(400, 425);
                Frames(150);
                // The water's effect must still hold 150 frames after the ball leaves it and must
                // have worn off by 190 frames.
                Assert.Equal(0f, Ball.friction);
                Frames(40);
                Assert.Equal(Ball.material.Friction, Ball.friction);
            });
        }

        [Fact]
        public void OilLiftsTheBallAndLeavesItSlippery()
        {
            fixture.Run(() =>
            {
                Play("Oil", "@LevelSettings 0 4 75 450 0 800 500", "@Oil OilSprite 75 475 0");
                Frames(30);
                Assert.True(Ball.Velocity.Y < -100);
                Assert.Equal(0f, Ball.friction);
            });
        }

        [Fact]
        public void QuickSandHoldsTheBallAndReloadsTheLevelOnceItSinks()
        {
            fixture.Run(() =>
            {
                Play("Sand", "@LevelSettings 0 4 75 430 0 800 500", "@QuickSand QuicksandSprite 75 475 0 1");
                CircleUnit ball = Ball;
                Frames(10);
                // The ball starts above the sand. It must still be the same object and must be
                // sinking only slowly, at a Velocity.Y between 0 and 5.
                Assert.Same(ball, Ball);
                Assert.InRange(Ball.Velocity.Y, 0, 5);
                // This time the ball starts at Y 480, below the sand line at 475, so it has
                // already sunk. A reload is detected because Ball now returns a different object.
                Play("Sand", "@LevelSettings 0 4 75 480 0 800 600", "@QuickSand QuicksandSprite 75 475 0 1");
                ball = Ball;
                Frames(3);
                Assert.NotSame(ball, Ball);
            });
        }

        [Fact]
        public void LavaReloadsTheLevel()
        {
            fixture.Run(() =>
            {
                Play("Lava", "@LevelSettings 0 4 75 475 0 800 500", "@Lava LavaSprite 75 475 0");
                CircleUnit ball = Ball;
                Frames(3);
                Assert.NotSame(ball, Ball);
            });
        }

        [Fact]
        public void ASpikePopsAPlasticBallOnly()
        {
            fixture.Run(() =>
            {
                Play("Spike", "@LevelSettings 0 4 75 420 0 800 500", "@SmallPieceFromTexture Spike 75 475 0 0 Spike");
                // The reference is taken before the material changes, so NotSame below detects a
                // reload and not a swap of material.
                CircleUnit ball = Ball;
                Frames(40);
                Assert.Same(ball, Ball);
                Ball.ChangeMaterial(new Material(Game.Content.Load<Texture2D>("Materials/Plastic"), "Plastic", 0.6f, 0.7f));
                // Lifts the ball by 30 so that it falls onto the spike again after becoming
                // plastic.
                Ball.position -= new Vector2(0, 30);
                Frames(40);
                Assert.NotSame(ball, Ball);
            });
        }

        [Fact]
        public void ATeleporterMovesTheBallToItsExit()
        {
            fixture.Run(() =>
            {
                Play("Teleport", "@LevelSettings 0 0 75 425 0 800 500", "@Teleporter 75 425 675 425 0");
                Frames(3);
                // The position is compared exactly, so the exit must place the ball at 675, 425
                // with its velocity cleared.
                Assert.Equal(new Vector2(675, 425), Ball.position);
                Assert.Equal(Vector2.Zero, Ball.Velocity);
            });
        }

        [Fact]
        public void GravityShiftTilesTurnGravityUpAndDown()
        {
            fixture.Run(() =>
            {
                // The lower tile lies under the ball at rotation 0 and turns gravity up. The upper
                // tile, at rotation 180 and 150 above it, turns gravity back down once the rising
                // ball reaches it.
                Play("Gravity", "@LevelSettings 0 4 75 425 0 800 500", "@GravityShifTile GravityShift 75 475 0 0", "@GravityShifTile GravityShift 75 325 180 1");
                Frames(10);
                Assert.Equal(-4, Ball.world.Gravity.Y);
                Frames(60);
                Assert.Equal(4, Ball.world.Gravity.Y);
            });
        }

        [Fact]
        public void ATurningPlankTurnsOnItsPinAndHoldsTheBall()
        {
            fixture.Run(() =>
            {
                Play("Plank", "@LevelSettings 0 4 400 250 0 800 500", "@RoundRobin Plank 400 300 60 1 5 0 0 Plank");
                RoundRobin plank = Piece<RoundRobin>();
                Frames(30);
                Assert.NotEqual(0, plank.rotation);
                // The pin holds the plank in place: it turns, but its position stays at 400, 300,
                // and the ball stays between Y 200 and 300.
                Assert.Equal(new Vector2(400, 300), plank.position);
                Assert.InRange(Ball.position.Y, 200, 300);
            });
        }

        [Fact]
        public void APlankWithNoRpmTurnsTheEndTheBallRestsOnDown()
        {
            fixture.Run(() =>
            {
                // The ball starts 60 to the left of the pin, so its weight alone must tip the
                // plank to a rotation below -0.1.
                Play("Seesaw", "@LevelSettings 0 4 340 250 0 800 500", "@RoundRobin Plank 400 300 0 1 5 0 0 Plank");
                Frames(60);
                Assert.True(Piece<RoundRobin>().rotation < -0.1f);
            });
        }

        [Fact]
        public void ReachingTheFinishLoadsTheNextLevelThenLevel0WhenThereIsNone()
        {
            fixture.Run(() =>
            {
                // Only Level8 is written here. Level7's finish at the ball's start must load it.
                Write("Level8", "@LevelSettings 0 4 75 425 0 800 500", Floor(475, 25, 775));
                Play("Level7", "@LevelSettings 0 4 675 425 0 800 500", Floor(475, 25, 775), "@Finnish Fin 675 425 16");
                Frames(3);
                Assert.Equal("Level8", Level.currentLevel);
                // This test writes no Level10, so finishing Level9 is expected to fall back to
                // Level0.
                Play("Level9", "@LevelSettings 0 4 675 425 0 800 500", Floor(475, 25, 775), "@Finnish Fin 675 425 16");
                Frames(3);
                Assert.Equal("Level0", Level.currentLevel);
            });
        }

        [Fact]
        public void OfTwoOverlappingFansOnlyOneActs()
        {
            fixture.Run(() =>
            {
                Play("OneFan", "@LevelSettings 0 0 75 425 0 800 500", "@Fan FanSprite 75 475 0 0");
                Frames(5);
                float one = Ball.Velocity.Y;
                // The second fan sits in the same place as the first. If both acted, the upward
                // speed would be about twice as large, so it must stay within 10 of the single-fan
                // value.
                Play("TwoFans", "@LevelSettings 0 0 75 425 0 800 500", "@Fan FanSprite 75 475 0 0", "@Fan FanSprite 75 475 0 1");
                Frames(5);
                Assert.True(one < 0);
                Assert.Equal(one, Ball.Velocity.Y, 10f);
            });
        }
    }
}
