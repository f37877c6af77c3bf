/*
 * A sensor tile that moves a piece coming within 25 units of its center to a fixed exit position
 * and draws an animated exit sprite there. The exit animation is a strip of 50 by 50 frames:
 * Update advances and wraps OutCounter, and Draw picks the frame from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyGameEngine.GamePieces.Common;
using PolyGameEngine.GamePieces.Abilities;


namespace PolyMorph.CustomGamePieces
{



    public class Teleporter : SensorForceTile
    {
        int OutCounter = 0;
        Vector2 outPos;
        Texture2D outSprite;

        /// <summary>
        /// The number of frames in the exit strip; for example, a texture 200 pixels wide gives 4
        /// frames, numbered 0 to 3.
        /// </summary>
        int OutCounterStop;
        /// <summary>
        /// Updates per frame; at 1, the frame changes every update.
        /// </summary>
        int OutDivideBy;
       

        public Teleporter(PhysicsGame PhysicsGame, World World, Material Material, Texture2D InSprite, Texture2D OutSprite,
            Vector2 InPos, Vector2 OutPos, int SaveLineIndex)
            : base(PhysicsGame, World, Material, InSprite, 1, InPos, 0, 0, 1, SaveLineIndex, "Teleport", 0)
        {
            outPos = OutPos;
            outSprite = OutSprite;
          
            OutCounterStop = outSprite.Width/ 50;
            OutDivideBy = 1;

            // Also set back to false on every Update.
            ShouldRequestAccess = false;
        }

        public override void Effect()
        {
            
            if (Vector2.Distance(GamePieceInEffect.position, position) < 25)
            {
                AudioMan.PlayCue("Teleport");
                // Only Unit subclasses have canJump cleared.
                if(GamePieceInEffect.GetType().IsSubclassOf(typeof(Unit)))
                    ((Unit)GamePieceInEffect).canJump = false;
                GamePieceInEffect.Velocity = Vector2.Zero;
                GamePieceInEffect.position = outPos;
                // The screen offset is set to outPos as well.
                GamePiece._ScreenOffset = outPos;
                
               
            }
        }

        public override void Update(GameTime gameTime)
        {
            ShouldRequestAccess = false;
            
            // Increments, then wraps to 0 on reaching OutCounterStop. With a strip narrower than
            // 50 pixels the stop is 0, so the counter stays at 0.
            if ((OutCounter = OutCounter + 1) < OutCounterStop) { }
            else OutCounter = 0;
            
            
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {

            // Frame n is the 50 by 50 region starting at x = 50n.
            Rectangle SourceRectangle = new Rectangle(50 * (OutCounter / OutDivideBy),0, 50, 50);

            // The center of one frame, so the frame is drawn centered on outPos.
            Vector2 origin = new Vector2(25,25);

            spriteBatch.Draw(outSprite, outPos + GamePiece._ScreenOffset, SourceRectangle, Color.White, rotation, origin, 1.0f, SpriteEffects.None, drawingDepth);
            
            base.Draw(gameTime);
        }
        
    }

}
