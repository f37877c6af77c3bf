/*
 * Makes a piece dynamic and drives it from InputMan on each update. Left and Right apply a
 * sideways force of twice the body's mass, and Space gives an impulse of four times the mass
 * against gravity. canJump is set by touching any non-sensor fixture and cleared by the jump, so
 * one jump follows each contact.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces
{
    /// <summary>
    /// The player: Left/Right push it, Space jumps away from gravity after it has touched something solid.
    /// </summary>
    public class Unit : GamePiece
    {
        public bool canJump;
        public bool isNormalJumpUp;

        public Unit(PhysicsGame PhysicsGame, World World, Material Material, Body Body, Vector2 Size, float Rotation, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, Body, new Sprite(Material.Texture), Size, Rotation, 1, saveLineIndex, GPID)
        {
            bodyType = BodyType.Dynamic;
        }

        public void ChangeMaterial(Material Material)
        {
            material = Material;
            body.Friction = Material.Friction;
            body.Restitution = Material.Restitution;
            // A new sprite is built so the source rectangle matches the new texture's size.
            sprite = new Sprite(Material.Texture);
        }

        public override bool HandleDefaultCollision(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            if (!OtherFixture.IsSensor)
                canJump = true;
            return base.HandleDefaultCollision(ThisFixture, OtherFixture, Contact);
        }

        public override void Update(GameTime gameTime)
        {
            if (InputMan.IsKeyDown(Keys.Left))
                body.ApplyForce(new Vector2(-2 * body.Mass, 0));
            if (InputMan.IsKeyDown(Keys.Right))
                body.ApplyForce(new Vector2(2 * body.Mass, 0));
            if (canJump && InputMan.OnPress(Keys.Space))
            {
                canJump = false;
                // With Gravity.Y zero or more the impulse is -4 times the mass (up the screen);
                // with negative Gravity.Y it is +4 times the mass.
                body.ApplyLinearImpulse(new Vector2(0, (world.Gravity.Y < 0 ? 4 : -4) * body.Mass));
            }
            base.Update(gameTime);
        }
    }
}
