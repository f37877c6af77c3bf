// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    // Pins LocalAnchor of Body to WorldAnchor; the body may only turn about it.
    public class FixedRevoluteJoint
    {
        internal FixedRevoluteJoint(Body body, Vector2 localAnchor, Vector2 worldAnchor)
        {
            Body = body;
            LocalAnchor = localAnchor;
            WorldAnchor = worldAnchor;
        }

        public Body Body { get; }
        public Vector2 LocalAnchor { get; }
        public Vector2 WorldAnchor { get; }
    }
}
