// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            Body body = new Body(world) { Position = position };
            new Fixture(body, density, radius, Vector2.Zero, Vector2.Zero);
            return body;
        }

        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            Body body = new Body(world) { Position = position };
            FixtureFactory.AttachRectangle(width, height, density, Vector2.Zero, body);
            return body;
        }
    }

    public static class FixtureFactory
    {
        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            return new Fixture(body, density, 0, new Vector2(width / 2, height / 2), offset);
        }
    }

    public static class JointFactory
    {
        public static FixedRevoluteJoint CreateFixedRevoluteJoint(World world, Body body, Vector2 localAnchor, Vector2 worldAnchor)
        {
            // The world argument is unused and the body is snapped onto the anchor, whereas
            // Farseer adds the joint to the world without moving the body.
            FixedRevoluteJoint joint = new FixedRevoluteJoint(body, localAnchor, worldAnchor);
            body.Joint = joint;
            body.LinearVelocity = Vector2.Zero;
            body.Position = worldAnchor - Body.Rotate(localAnchor, body.Rotation);
            return joint;
        }
    }
}
