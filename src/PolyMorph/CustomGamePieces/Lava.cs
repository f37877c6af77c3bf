/*
 * A sensor tile that plays "Flare" and reloads the level once the affected piece is less than 30
 * units above the tile's position, that is, once the piece's Y + 30 exceeds the tile's Y.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;

namespace PolyMorph.CustomGamePieces
{
    public class Lava : SensorForceTile
    {
        public Lava(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, Vector2 Position, int saveLineIndex)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, 0, 1,  1, saveLineIndex, "Lava",0)
        {
           
        }

        public override void Effect()
        {
            // Example: with the tile at Y 400, a piece at Y 375 gives 405 > 400 and triggers,
            // while a piece at Y 360 does not.
            if (GamePieceInEffect.position.Y + 30f > position.Y)
            {
                AudioMan.PlayCue("Flare");
                Level.Reload();
            }
        }
    }
}
