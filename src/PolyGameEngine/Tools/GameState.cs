/*
 * The screens and modes that PhysicsGame.gamestate switches between, Quit included.
 */
namespace PolyGameEngine.Tools
{
    public enum GameState { MainMenu, Game, Editor, PauseMenu, SelectLevel, Help, About, Quit }
}
