/*
 * Creates a static box piece from a pixel position and size, drawn with the material's whole
 * texture stretched over that size.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces.Common
{
    /// <summary>
    /// A static box drawn with its material's texture.
    /// </summary>
    public class Tile : GamePiece
    {
        /// <summary>
        /// The short form makes a 50 by 50 pixel tile at drawing depth 1, the same cell size as
        /// InputMan's placement grid.
        /// </summary>
        public Tile(PhysicsGame PhysicsGame, World World, Material Material, Vector2 Position, float Rotation, int saveLineIndex, string GPID)
            : this(PhysicsGame, World, Material, Position, Rotation, 50, 50, 1, saveLineIndex, GPID)
        {
        }

        public Tile(PhysicsGame PhysicsGame, World World, Material Material, Vector2 Position, float Rotation, float Width, float Height, float DrawingDepth, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, BodyFactory.CreateRectangle(World, ConvertUnits.ToSimUnits(Width), ConvertUnits.ToSimUnits(Height), 1, ConvertUnits.ToSimUnits(Position)),
                new Sprite(Material.Texture), new Vector2(Width, Height), Rotation, DrawingDepth, saveLineIndex, GPID)
        {
        }
    }
}
