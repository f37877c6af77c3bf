// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    public static class ConvertUnits
    {
        /// <summary>
        /// Fixed here, unlike Farseer, where SetDisplayUnitToSimUnitRatio changes it.
        /// </summary>
        private const float DisplayPerSim = 50f;

        public static float ToSimUnits(float display) { return display / DisplayPerSim; }
        public static Vector2 ToSimUnits(Vector2 display) { return display / DisplayPerSim; }
        public static float ToDisplayUnits(float sim) { return sim * DisplayPerSim; }
        public static Vector2 ToDisplayUnits(Vector2 sim) { return sim * DisplayPerSim; }
    }
}
