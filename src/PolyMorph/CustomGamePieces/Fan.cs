/*
 * An animated force tile that pushes pieces with strength 5 along its rotation, using a (0, -50)
 * effect offset, but skips any piece whose material identifier is "Steel".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;

namespace PolyMorph.CustomGamePieces
{
    class Fan : ForceTile
    {
        public Fan(PhysicsGame PhysicsGame, World World, Material Material,  Texture2D SpriteSheet, Vector2 Position, float Rotation, int saveLineIndex)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, new Vector2(0, -50), Rotation, 5, 1, saveLineIndex, "Fan")
        {
        }
        public override void Effect()
        {
            // The comparison is exact and case-sensitive, so only "Steel" is excluded and every
            // other material gets the base force.
            if (!GamePieceInEffect.material.Identifier.Equals("Steel"))
            {
                base.Effect();
            }
        }
    }
}
