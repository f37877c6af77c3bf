/*
 * A sensor tile that pushes non-steel pieces against gravity with 5 units of force, plus a drag
 * toward negative Y that grows with their positive Y speed. While its 3-second timed effect runs,
 * it sets the circle unit's friction to zero, and EndEffect then restores friction from the
 * piece's material.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;

namespace PolyMorph.CustomGamePieces
{
    class Water:SensorForceTile
    {
        int lightRes = 150;
        int heavyRes =25;
        float resistance = 0;
        public Water(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, Vector2 Position, int saveLineIndex)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, 0, 1,  1, saveLineIndex, "Water",3)
        {
           
        }


        public override void Effect()
        {
            // The direction is opposite the sign of gravity, so the push still opposes gravity
            // after a GravityShifTile flip.
            int gravityDirection = world.Gravity.Y > 0 ?-1:1;
            // Plastic divides by 25 and so meets 6 times the resistance of other materials, which
            // divide by 150.
            if (GamePieceInEffect.material.Identifier.Equals("Plastic"))
                resistance = GamePieceInEffect.Velocity.Y / heavyRes;
            else
                resistance = GamePieceInEffect.Velocity.Y / lightRes;
            // Clamped so that motion toward negative Y is never resisted.
            if (resistance < 0)
                resistance = 0;
            if (!GamePieceInEffect.material.Identifier.Equals("Steel"))
            {
                // Example: with gravity Y positive, a wood piece moving at Y velocity 300 has
                // resistance 2, giving a force Y of -5 - 2 = -7.
                bodyInEffect.ApplyForce(new Vector2(0, gravityDirection * 5 - resistance));
            }
        }

        public override void StartEffect()
        {
            AffectedGamePiece.friction = 0f;
            base.StartEffect();
        }

        public override void DuringEffect()
        {
            base.DuringEffect();
        }

        public override void EndEffect()
        {
            // Needed because EndEffect runs on every update while the countdown is at or below
            // zero, including when there is no piece.
            if (AffectedGamePiece != null)
            {
                AffectedGamePiece.friction = AffectedGamePiece.material.Friction;
            }
            base.EndEffect();
        }


        public override bool HandleDefaultEffect(Fixture ThisFixture, Fixture OtherFixture, FarseerPhysics.Dynamics.Contacts.Contact Contact)
        {
            return base.HandleDefaultEffect(ThisFixture, OtherFixture, Contact);
        }

    }
}
