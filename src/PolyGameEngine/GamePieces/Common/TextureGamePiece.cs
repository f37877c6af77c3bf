/*
 * Creates a static piece whose box and drawn size both equal the texture's pixel width and height,
 * so the sprite is drawn at scale 1. The position is the box centre in pixels, converted to sim
 * units.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces.Common
{
    /// <summary>
    /// A static box the size of its texture, drawn with it.
    /// </summary>
    public class TextureGamePiece : GamePiece
    {
        public TextureGamePiece(PhysicsGame PhysicsGame, World World, Material Material, Texture2D Texture, Vector2 Position, float Rotation, float DrawingDepth, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, BodyFactory.CreateRectangle(World, ConvertUnits.ToSimUnits(Texture.Width), ConvertUnits.ToSimUnits(Texture.Height), 1, ConvertUnits.ToSimUnits(Position)),
                new Sprite(Texture), new Vector2(Texture.Width, Texture.Height), Rotation, DrawingDepth, saveLineIndex, GPID)
        {
        }
    }
}
