using System;
using Microsoft.Xna.Framework;

namespace PolyGameEngine.Tools
{
    public static class MyMathClass
    {
        /// <summary>
        /// The force turned by the angle (radians): up the screen at angle 0, clockwise as the angle grows.
        /// </summary>
        public static Vector2 CalculateForceAtAngle(float force, float angle)
        {
            return new Vector2(force * (float)Math.Sin(angle), -force * (float)Math.Cos(angle));
        }
    }
}
