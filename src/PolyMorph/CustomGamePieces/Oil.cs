/*
 * Makes an oil tile that pushes pieces inside it upward with a force that grows with their
 * downward speed; steel pieces get no push. Entering pieces lose all friction, and leaving pieces
 * get back the friction of their material.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PolyGameEngine;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyGameEngine.GamePieces.Interfaces;
using PolyGameEngine.Levels;
using PolyGameEngine.Toolbox;
using PolyGameEngine.Tools;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using System;

namespace PolyMorph.CustomGamePieces
{
    public class Oil : SensorForceTile
    {
        /// <summary>
        /// The divisors for the speed-based extra force: plastic uses the smaller heavyRes, so it
        /// gets about six times the extra that other materials get at the same speed.
        /// </summary>
        private int lightRes = 150;
        private int heavyRes = 25;
        private float resistance = 0.0f;

        public Oil(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, Vector2 Position, int saveLineIndex)
            : base(PhysicsGame, World, Material, SpriteSheet, 1, Position, 0.0f, 1, 1, saveLineIndex, "Oil", 8)
        {
        }

        /// <summary>
        /// Pushes the piece upward, weakened by its falling speed. Steel pieces are not pushed.
        /// </summary>
        public override void Effect()
        {
            if (GamePieceInEffect.material.Identifier.Equals("Plastic"))
                resistance = GamePieceInEffect.Velocity.Y / heavyRes;
            else
                resistance = GamePieceInEffect.Velocity.Y / lightRes;

            // Upward motion would make resistance negative and cut the base push below 5, so it is
            // clamped to zero.
            if (resistance < 0.0f)
                resistance = 0.0f;

            if(!GamePieceInEffect.material.Identifier.Equals("Steel"))
            {
                bodyInEffect.ApplyForce(new Vector2(0.0f, -5.0f - resistance));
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
            // Restores the material's friction, skipped when no piece is set.
            if(AffectedGamePiece != null)
                AffectedGamePiece.friction = AffectedGamePiece.material.Friction;
            base.EndEffect();
        }

        public override bool HandleDefaultCollision(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            // Returns false rather than the default collision handling.
            return false;
        }
    }
}
