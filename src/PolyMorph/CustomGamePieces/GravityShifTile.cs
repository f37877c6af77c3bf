/*
 * A 50 by 50 tile that sets the sign of the world's vertical gravity whenever something collides
 * with it, chosen from the tile's own rotation, and draws itself from a single texture. The
 * gravity change is global and stays in place after the contact ends.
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
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;
using PolyGameEngine.GamePieces;
using FarseerPhysics.SamplesFramework;
using PolyMorph.LevelEditor;
using PolyGameEngine.GamePieces.Common;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;
using PolyGameEngine.GamePieces.Abilities;

namespace PolyMorph.CustomGamePieces
{

    public class GravityShifTile : Tile
    {
        public Texture2D shiftTileTexture;
        /// <summary>
        /// The sign factor for gravity Y, recomputed on each collision.
        /// </summary>
        int mod = 1;

        public GravityShifTile(PhysicsGame PhysicsGame, World World, Material Material, Vector2 Position, float Rotation, int saveLineIndex, Texture2D ShiftTileTexture)
            : base(PhysicsGame, World, Material, Position, Rotation, 50, 50, 1, saveLineIndex, "GravityShift")
        {
            shiftTileTexture = ShiftTileTexture;
        }


        public override bool HandleDefaultCollision(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            
            // The rotation is wrapped into [-π, π], made absolute, converted to degrees and
            // truncated to int, so anything under 1° from 0 gives 0 and sets mod to -1. For
            // example, rotation 0 gives a gravity Y of -|g|, and rotation π gives +|g|.
            if((int)MathHelper.ToDegrees(Math.Abs(MathHelper.WrapAngle(rotation))) == 0)
                mod = -1;
            else 
                mod = 1;
            // Only the sign changes; Math.Abs keeps the magnitude.
            world.Gravity.Y = mod * Math.Abs(world.Gravity.Y);

            return base.HandleDefaultCollision(ThisFixture, OtherFixture, Contact);
        }

        public override void Draw(GameTime gameTime)
        {
            // Drawn at the screen offset, rotated about the sprite origin, at full size and layer
            // depth 0.
            spriteBatch.Draw(shiftTileTexture, position + GamePiece._ScreenOffset, null, Color.White, rotation, sprite.Origin, 1.0f, SpriteEffects.None, 0);
        }
    }


}
