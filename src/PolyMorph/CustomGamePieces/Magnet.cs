/*
 * A force tile with strength -7, the opposite sign of Fan's, that acts only on pieces whose
 * material identifier is exactly "Steel"; Vacuum uses the same strength with the reverse filter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;

namespace PolyMorph.CustomGamePieces
{
    public class Magnet : ForceTile
    {

        public Magnet(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, Vector2 Position, float Rotation, int saveLineIndex)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, new Vector2(0, -50), Rotation, -7, 1, saveLineIndex, "Magnet")
        {
        }

        public override void Effect()
        {
            // With no braces, the if guards only the base.Effect call.
            if (GamePieceInEffect.material.Identifier.Equals("Steel"))
            
                base.Effect();
        }

    }
}
