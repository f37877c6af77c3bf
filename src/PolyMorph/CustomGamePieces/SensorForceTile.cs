/*
 * Base class for sensor tiles with a timed effect on a CircleUnit. When HandleDefaultAfterEffect
 * reports one, it becomes AffectedGamePiece, and StartEffect resets a countdown. Each Update then
 * calls DuringEffect and decrements the countdown, and EndEffect clears the piece once the
 * countdown reaches zero. Subclasses override these three hooks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;

namespace PolyMorph.CustomGamePieces
{
    public class SensorForceTile : ForceTile
    {

        /// <summary>
        /// Set only for pieces whose exact type is CircleUnit.
        /// </summary>
        protected CircleUnit AffectedGamePiece = null;


        int timer = 0;
        int time = 0;
        public SensorForceTile(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, int AnimationSpeed, Vector2 Position, float Rotation, float strenght, float DrawingDepth, int saveLineIndex,string GPID, float effectLengthSeconds)
            : base(PhysicsGame, World, Material, SpriteSheet, AnimationSpeed, Position, Vector2.Zero, Rotation, strenght,DrawingDepth, saveLineIndex, GPID)
        {
            body.IsSensor = true;
            // The duration in updates, at 60 per second. For example, 3 seconds gives 180, and 0
            // ends the effect on the next update.
            time = (int)(effectLengthSeconds * 60); 
        }

        public override void Update(GameTime gameTime)
        {
            if (AffectedGamePiece != null)
            {
                DuringEffect();
                timer--;
            }
            // This runs on every update while the countdown is at or below zero, even when there
            // is no affected piece, so EndEffect overrides must handle a null AffectedGamePiece.
            if (timer <= 0) { 
                EndEffect();
            }
           

            base.Update(gameTime);
        }


        public virtual void StartEffect() {
            timer = time;
        }
        public virtual void DuringEffect() {
        }
        public virtual void EndEffect()
        {
            AffectedGamePiece = null;
        }
       
        

        public override void HandleDefaultAfterEffect(Fixture ThisFixture, Fixture OtherFixture)
        {
            if (GamePieceInEffect != null && GamePieceInEffect.GetType().Equals(typeof(CircleUnit)))
            {
                AffectedGamePiece = (CircleUnit)GamePieceInEffect;
                // Each new after-effect restarts the full countdown.
                StartEffect(); 
                    
               
            }
            base.HandleDefaultAfterEffect(ThisFixture, OtherFixture);
        }
    }
    
}
