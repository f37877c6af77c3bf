/*
 * Builds the player ball as a circle body whose pixel radius and position are converted to sim
 * units. Unit gets a drawn size of twice the radius, so the material's texture is stretched over
 * the diameter.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces
{
    /// <summary>
    /// The player ball: a dynamic circle drawn with its material's texture.
    /// </summary>
    public class CircleUnit : Unit
    {
        public CircleUnit(PhysicsGame PhysicsGame, World World, Material Material, Vector2 Position, float Rotation, float Radius, float Density, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, BodyFactory.CreateCircle(World, ConvertUnits.ToSimUnits(Radius), Density, ConvertUnits.ToSimUnits(Position)),
                new Vector2(2 * Radius), Rotation, saveLineIndex, GPID)
        {
        }
    }
}
