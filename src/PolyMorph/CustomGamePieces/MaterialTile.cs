/*
 * A 50 by 50 tile that gives its own material to any unit touching it and then runs the normal
 * collision handling.
 */
using System;
using PolyGameEngine.Tools;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyGameEngine.GamePieces.Abilities;



namespace PolyMorph.CustomGamePieces
{
    public class MaterialTile:Tile
    {
        public MaterialTile(PhysicsGame PhysicsGame, World World, Material Material, Microsoft.Xna.Framework.Vector2 Position, float Rotation, int saveLineIndex,String GPID)
            : base(PhysicsGame, World, Material, Position, Rotation, 50, 50, 1,saveLineIndex, GPID) { 
        
        }

        public override bool HandleDefaultCollision(FarseerPhysics.Dynamics.Fixture ThisFixture, FarseerPhysics.Dynamics.Fixture OtherFixture, FarseerPhysics.Dynamics.Contacts.Contact Contact)
        {
            // IsSubclassOf matches only subclasses, so an object whose exact type is Unit is
            // skipped. The ReferenceEquals check skips the change when the unit already holds this
            // same Material instance, so repeated contacts don't apply it again.
            if (OtherFixture.UserData != null && OtherFixture.UserData.GetType().IsSubclassOf(typeof(Unit)) && !ReferenceEquals(((Unit)OtherFixture.UserData).material, material)) {
                ((Unit)OtherFixture.UserData).ChangeMaterial(material);
                ((Unit)OtherFixture.UserData).isNormalJumpUp = true;
            }
            return base.HandleDefaultCollision(ThisFixture, OtherFixture, Contact);
        }

        public override void HandleDefaultAfterCollision(FarseerPhysics.Dynamics.Fixture ThisFixture, FarseerPhysics.Dynamics.Fixture OtherFixture)
        {
            // A plain pass-through to the base.
            base.HandleDefaultAfterCollision(ThisFixture, OtherFixture);
        }
    }
}
