/*
 * A textured piece whose collision handler reloads the level when it is a spike and touches a
 * plastic piece, and then runs the normal collision handling. Draw adds nothing to the base
 * drawing.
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
using PolyMorph.LevelEditor;


namespace PolyMorph.CustomGamePieces
{
    public class SmallPieceFromTexture:TextureGamePiece
    {
        /// <summary>
        /// Holds the constructor's texture, the same one passed to the base.
        /// </summary>
        Texture2D spikeTexture;
        

        public SmallPieceFromTexture(PhysicsGame PhysicsGame, World World,Material Material, Texture2D ShapeTexture, Vector2 Position, float Rotation, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, ShapeTexture, Position, Rotation, 1, saveLineIndex, GPID)
        {
            spikeTexture = ShapeTexture;
           
        }

        public override bool HandleDefaultCollision(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            // All three checks must hold: GPID contains "Spike", the other fixture's UserData is a
            // strict subclass of GamePiece, and that piece's material identifier contains
            // "Plastic" as a substring.
            if (GPID.Contains("Spike") && OtherFixture.UserData != null && OtherFixture.UserData.GetType().IsSubclassOf(typeof(GamePiece)) && ((GamePiece)OtherFixture.UserData).material.Identifier.Contains("Plastic"))
            {
                AudioMan.PlayCue("Pop");
                // The base handler still runs after the reload is requested.
                Level.Reload();
            }
               
            return base.HandleDefaultCollision(ThisFixture, OtherFixture, Contact);
        }

        public override void Draw(GameTime gameTime)
        {
            
            
            base.Draw(gameTime);
        }

    }
}
