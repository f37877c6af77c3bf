/*
 * A sensor tile that marks the level goal. During play, when a piece comes within 5 units of its
 * center, it plays the "Finish" cue and loads the next level. The Done flag stops this from firing
 * more than once, and HandleDefaultAfterEffect clears the flag so the goal can fire again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;
using PolyMorph.LevelEditor;


namespace PolyMorph.CustomGamePieces
{
    public class Finnish : SensorForceTile
    {
        bool Done = false;
        public Finnish(PhysicsGame PhysicsGame, World World, Material Material, Texture2D FinTexture, Vector2 Position, int SaveLineIndex)
            : base(PhysicsGame, World, Material, FinTexture, 1, Position, 0, 0, 1, SaveLineIndex, "Finnish", 0)
        {
           
        }



        public override void Effect()
        {
            // In editor mode the goal never fires, and Done stays true.
            if (!Level.Singleton.editorMode)
            {
                if (Vector2.Distance(GamePieceInEffect.position, position) < 5f && !Done)
                {
                    LevelComplete();

                }
            }
            else Done = true;
        }


        public override void HandleDefaultAfterEffect(Fixture ThisFixture, Fixture OtherFixture)
        {
            Done = false;
            base.HandleDefaultAfterEffect(ThisFixture, OtherFixture);
        }


        public void LevelComplete()
        {
            // Done is set before Level.loadNext, so any later Effect call on this tile skips the
            // trigger.
            Done = true;
            AudioMan.PlayCue("Finish");
            Level.loadNext();
          
          Done = true;
          
        }
    }
}
