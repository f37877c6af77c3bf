/*
 * A sensor tile that stops pieces moving toward positive Y inside it and lifts or sinks them by
 * their horizontal speed, scaled by material. It reloads the level when a CircleUnit passes below
 * the tile's position. Its collision override returns false, so ordinary contact handling is
 * bypassed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;


namespace PolyMorph.CustomGamePieces
{
    class QuickSand : SensorForceTile
    {
        /// <summary>
        /// Holds the last chosen material factor. Materials other than the four listed keep
        /// whatever value the previous call left, starting from 0.
        /// </summary>
        public float sinkRate = 0f;
        public float vRise = 0f;
        public QuickSand(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, Vector2 Position, int saveLineIndex, float sinkRate)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, 0, 1, 1, saveLineIndex, "QuickSand",0)
        {

        }

        public override void Effect()
        {
            // Only positive Y velocity is clipped to 0; negative Y motion is kept.
            if (GamePieceInEffect.Velocity.Y > 0)
                GamePieceInEffect.Velocity = new Vector2(GamePieceInEffect.Velocity.X, 0);
            
            
            // Uses the X velocity, read after the Y clip.
            vRise = GamePieceInEffect.Velocity.X / 100;
            if (GamePieceInEffect.material.Identifier.Equals("Wood"))
                sinkRate = 2;
            else if (GamePieceInEffect.material.Identifier.Equals("Steel"))

                sinkRate = -4;
            else if (GamePieceInEffect.material.Identifier.Equals("Rubber"))
                sinkRate = 2;
            else if (GamePieceInEffect.material.Identifier.Equals("Plastic"))
                sinkRate = 4; 
            
            
            // Example: Steel moving at X velocity 50 gives vRise 0.5 and a force of (0, 2);
            // Plastic at the same speed gives (0, -2).
            bodyInEffect.ApplyForce(new Vector2(0, -sinkRate*vRise));
            if (GamePieceInEffect.position.Y > position.Y)
            {
                // The type match is exact, so subclasses of CircleUnit don't cause a reload.
                if (GamePieceInEffect.GetType().Equals(typeof(CircleUnit)))
                {
                    Level.Reload();
                }
            }
        }

        public override bool HandleDefaultCollision(FarseerPhysics.Dynamics.Fixture ThisFixture, FarseerPhysics.Dynamics.Fixture OtherFixture, FarseerPhysics.Dynamics.Contacts.Contact Contact)
        {
            // Returns false without calling the base handler.
            return false;
        }

    }
}
