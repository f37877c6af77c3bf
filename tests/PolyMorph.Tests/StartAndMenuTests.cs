using System.Linq;
using Microsoft.Xna.Framework.Input;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;
using Xunit;

namespace PolyMorph.Tests
{
    public class StartAndMenuTests : GameTest
    {
        public StartAndMenuTests(GameFixture fixture) : base(fixture) { }

        [Fact]
        public void TheGameStartsAtTheMainMenuWithItsMusicLooping()
        {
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
                Frames(60);
                Assert.InRange(Ball.position.Y, 420, 430);
            });
        }
    }
}
