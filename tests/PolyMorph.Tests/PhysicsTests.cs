/*
 * Checks the physics behaviour the pieces depend on by building them in a World of their own and
 * stepping it directly, without running game frames. DropBallOn counts collision and separation
 * events on a piece's first fixture, drops a ball of radius 23 above it and steps two seconds. The
 * tests then read where the ball came to rest.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyMorph.CustomGamePieces;
using Xunit;

namespace PolyMorph.Tests
{
    /// <summary>
    /// The physics rules the pieces rest on, with the engine's pieces in a world of their own.
    /// </summary>
    public class PhysicsTests : GameTest
    {
        public PhysicsTests(GameFixture fixture) : base(fixture) { }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh world with a
        /// downward gravity of 4.
        /// </summary>
        World world = new World(new Vector2(0, 4));
        int collisions, separations;

        Material Stone { get { return new Material(Game.Content.Load<Texture2D>("Materials/Stone"), "Default", 0.8f, 0.2f); } }

        CircleUnit DropBallOn(GamePiece piece, float fromY)
        {
            // The handlers go on before the ball exists, so the first contact is counted.
            piece.body.FixtureList[0].OnCollision += (a, b, contact) => { collisions++; return true; };
            piece.body.FixtureList[0].OnSeparation += (a, b) => separations++;
            CircleUnit ball = new CircleUnit(Game, world, Stone, new Vector2(piece.position.X, fromY), 0, 23, 0.5f, 0, "Player");
            // 120 steps of 1/60 s are two seconds of simulated time.
            for (int i = 0; i < 120; i++)
                world.Step(1 / 60f);
            return ball;
        }

        [Fact]
        public void ABallDroppedOnATileComesToRestOnIt()
        {
            fixture.Run(() =>
            {
                CircleUnit ball = DropBallOn(new Tile(Game, world, Stone, new Vector2(100, 300), 0, 0, "Stone"), 200);
                // Tile centre 300, half height 25 and ball radius 23 put the resting ball's centre
                // at 252.
                Assert.Equal(300 - 25 - 23, ball.position.Y, 1f);
                Assert.Equal(0, ball.Velocity.Length(), 1f);
                Assert.True(ball.canJump);
                // The ball is still touching the tile, so there is one more collision than
                // separations, however many bounces came before.
                Assert.Equal(separations + 1, collisions);
            });
        }

        [Fact]
        public void ASensorRaisesCollisionAndSeparationButStopsNothing()
        {
            fixture.Run(() =>
            {
                Tile tile = new Tile(Game, world, Stone, new Vector2(100, 300), 0, 0, "Stone");
                tile.body.IsSensor = true;
                CircleUnit ball = DropBallOn(tile, 200);
                Assert.True(ball.position.Y > 400);
                Assert.False(ball.canJump);
                // A sensor still reports exactly one touch and one parting as the ball falls
                // through.
                Assert.Equal((1, 1), (collisions, separations));
            });
        }

        [Fact]
        public void ACollisionHandlerReturningFalseLetsTheBallPass()
        {
            fixture.Run(() =>
            {
                Tile tile = new Tile(Game, world, Stone, new Vector2(100, 300), 0, 0, "Stone");
                // DropBallOn adds a handler returning true after this one; the stub's Fixture
                // needs every handler to return true, so the contact stays disabled.
                tile.body.FixtureList[0].OnCollision += (a, b, contact) => false;
                Assert.True(DropBallOn(tile, 200).position.Y > 400);
            });
        }

        [Fact]
        public void ATurningPieceHoldsOnlyWhatCollidesWithItsCategory()
        {
            fixture.Run(() =>
            {
                Texture2D plankTexture = Game.Content.Load<Texture2D>("TextureGamePieces/Plank");
                RoundRobin plank = new RoundRobin(Game, world, Stone, plankTexture, new Vector2(100, 300), 0, 5, 0, 0, "Plank");
                // The plank catches the ball between 250 and 300.
                Assert.InRange(DropBallOn(plank, 200).position.Y, 250, 300);
                // A fresh world, so that the first plank and ball are not in the way.
                world = new World(new Vector2(0, 4));
                plank = new RoundRobin(Game, world, Stone, plankTexture, new Vector2(100, 300), 0, 5, 0, 0, "Plank");
                CircleUnit ball = new CircleUnit(Game, world, Stone, new Vector2(100, 200), 0, 23, 0.5f, 0, "Player");
                // In Cat10 the ball is outside what the plank collides with, so it falls through
                // the plank.
                ball.body.CollisionCategories = Category.Cat10;
                for (int i = 0; i < 120; i++)
                    world.Step(1 / 60f);
                Assert.True(ball.position.Y > 400);
            });
        }
    }
}
