/*
 * Base class for tiles that push a body in their effect area. Each Effect call applies a force of
 * the configured strength along the tile's rotation, through MyMathClass.CalculateForceAtAngle.
 * Fan, Magnet and Vacuum filter by material and then call this Effect, and SensorForceTile builds
 * its timed sensor tiles on it.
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
using FarseerPhysics.Common;
using PolyGameEngine.Tools;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyMorph.LevelEditor;
using FarseerPhysics.SamplesFramework;
using PolyGameEngine.GamePieces.Abilities;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace PolyMorph.CustomGamePieces
{
    public class ForceTile : AnimatedRectangleEffectGamePiece
    {
        Texture2D Spritesheet;
        /// <summary>
        /// The strength passed to CalculateForceAtAngle, with its sign chosen by subclasses (5 for
        /// Fan, -7 for Magnet and Vacuum).
        /// </summary>
        float force;
        
       
        public ForceTile(PhysicsGame PhysicsGame, World World, Material Material, Texture2D SpriteSheet, int animationSpeed, Vector2 Position, Vector2 EffectOffset, float Rotation, float strenght, float DrawingDepth, int saveLineIndex, String GPID)
            : base(PhysicsGame, World, Material, Position, EffectOffset, Rotation, SpriteSheet, animationSpeed, DrawingDepth,saveLineIndex, GPID)
        {
            Spritesheet = SpriteSheet;
            force = strenght;
            
        }

        public override void Effect()
        {
            float distance = Vector2.Distance(bodyInEffect.Position, body.Position);
            // impact falls by 1 for every 1.3 units of distance between the two bodies. For
            // example, a distance of 0.52 gives 0.6, and a distance of 1.3 gives 0.
            float impact = 1 - (distance / 1.3f);
            if (bodyInEffect != null)
                if (impact > .2f)
                    bodyInEffect.ApplyForce(MyMathClass.CalculateForceAtAngle(force, rotation));
                else
                    bodyInEffect.ApplyForce(MyMathClass.CalculateForceAtAngle(force * 2, rotation));
        }
    }
    
}
