/*
 * Tracks the piece touching the effect area through the collision and separation handlers, and
 * calls Effect on each Update while a piece is inside. Tiles with ShouldRequestAccess share one
 * static token, instanceWithAccess. The first such tile to update with a piece inside takes the
 * token, only that tile runs Effect, and it frees the token when its piece separates.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces.Common
{
    /// <summary>
    /// A piece with an effect area: Effect() runs each update while a piece is in it. Of several overlapping
    /// tiles that request access, only the one holding it acts.
    /// </summary>
    public class EffectTile : GamePiece
    {
        public static int instances = 0;
        /// <summary>
        /// int.MaxValue means no tile holds access; instance numbers start at 0 and count up.
        /// </summary>
        public static int instanceWithAccess = int.MaxValue;
        public bool ShouldRequestAccess = true;
        public GamePiece GamePieceInEffect;
        public Body bodyInEffect;
        int instance;

        public EffectTile(PhysicsGame PhysicsGame, World World, Material Material, Body Body, Sprite Sprite, Vector2 Size, float Rotation, float DrawingDepth, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, Body, Sprite, Size, Rotation, DrawingDepth, saveLineIndex, GPID)
        {
            // Each tile takes a distinct number from the static counter, and numbers are never
            // reused.
            instance = instances++;
        }

        public virtual bool HandleDefaultEffect(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            GamePieceInEffect = OtherFixture.UserData as GamePiece;
            bodyInEffect = OtherFixture.Body;
            return true;
        }

        public virtual void HandleDefaultAfterEffect(Fixture ThisFixture, Fixture OtherFixture)
        {
            // Only the holder releases the token, so a tile that never got access cannot free
            // another tile's.
            if (instanceWithAccess == instance)
                instanceWithAccess = int.MaxValue;
            GamePieceInEffect = null;
            bodyInEffect = null;
        }

        public virtual void Effect()
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (GamePieceInEffect != null)
            {
                if (ShouldRequestAccess && instanceWithAccess == int.MaxValue)
                    instanceWithAccess = instance;
                if (instanceWithAccess == instance || !ShouldRequestAccess)
                    Effect();
            }
            base.Update(gameTime);
        }
    }
}
