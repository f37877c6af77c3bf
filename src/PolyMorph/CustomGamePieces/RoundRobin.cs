/*
 * A dynamic textured piece, pinned at its position by a fixed revolute joint, that spins under
 * feedback control. Each update compares how far it turned since the last update with a target
 * step and applies a torque of +100 or -100. The target step is revolutionsPerMinute divided by
 * 10, taken as degrees. It collides only with Cat1 bodies.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;
using PolyGameEngine.GamePieces;
using FarseerPhysics.SamplesFramework;
using PolyGameEngine.GamePieces.Common;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using PolyGameEngine.GamePieces.Abilities;
using PolyMorph.LevelEditor;


namespace PolyMorph.CustomGamePieces
{
    public class RoundRobin:TextureGamePiece
    {
        FixedRevoluteJoint joint;
        /// <summary>
        /// The rotation seen on the previous update, used to measure the change per update.
        /// </summary>
        float totalRotation = 0;
        float RotationChange = 0;
        float revolutionsPerMinute; //Rev per minute
        /// <summary>
        /// Example: a value of 30 gives 3 degrees, about 0.052 radians, per update.
        /// </summary>
        float degreesPerUpdate { get { return revolutionsPerMinute/10; } }




        public RoundRobin(PhysicsGame PhysicsGame, World World, Material Material, Texture2D RobinTexture, Vector2 Position, float RevolutionsPerMinute, float Inertia, float Rotation, int saveLineIndex,String GPID)
            : base(PhysicsGame, World, Material, RobinTexture, Position, Rotation, 1, saveLineIndex, GPID)
        {
            revolutionsPerMinute = RevolutionsPerMinute;
            bodyType = BodyType.Dynamic;
            // Joins the body's local origin to its current position in simulation units, so the
            // piece can rotate but not move.
            joint = JointFactory.CreateFixedRevoluteJoint(world, body, Vector2.Zero, ConvertToSim(position));
            body.Inertia = Inertia;
            body.CollisionCategories = Category.Cat10;
            body.CollidesWith = Category.Cat1;
        }
        

       
        


        public override void Update(GameTime gameTime)
        {
            // With a rate of 0 no torque is applied, and the piece turns only when something hits
            // it.
            if (degreesPerUpdate != 0)
            {
                RotationChange = rotation - totalRotation;
                totalRotation = rotation;
                // Turning less than the target, including turning backwards, applies +100; turning
                // as much or more applies -100, so the speed swings around the target.
                if(RotationChange<MathHelper.ToRadians(degreesPerUpdate))
                    body.ApplyTorque(100);
                else body.ApplyTorque(-100);
            }

            base.Update(gameTime);
        }
    }
}
