// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using System;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    // A circle (Radius > 0) or a box (HalfSize) at Offset from the body origin, turned with the body.
    public class Fixture
    {
        private static int nextId;
        internal readonly int Id = nextId++;
        internal readonly float Density;
        internal readonly float Radius;
        internal readonly Vector2 HalfSize;
        internal readonly Vector2 Offset;

        internal Fixture(Body body, float density, float radius, Vector2 halfSize, Vector2 offset)
        {
            Body = body;
            Density = density;
            Radius = radius;
            HalfSize = halfSize;
            Offset = offset;
            body.FixtureList.Add(this);
        }

        public Body Body { get; }
        public object UserData { get; set; }
        public bool IsSensor { get; set; }

        public event OnCollisionEventHandler OnCollision;
        public event OnSeparationEventHandler OnSeparation;

        internal bool IsCircle { get { return Radius > 0; } }
        internal float Area { get { return IsCircle ? MathF.PI * Radius * Radius : 4 * HalfSize.X * HalfSize.Y; } }
        internal Vector2 Center { get { return Body.Position + Body.Rotate(Offset, Body.Rotation); } }

        internal float LocalInertia
        {
            get
            {
                float m = Density * Area;
                float own = IsCircle ? 0.5f * m * Radius * Radius : m * (HalfSize.X * HalfSize.X + HalfSize.Y * HalfSize.Y) / 3;
                return own + m * Offset.LengthSquared();
            }
        }

        internal bool FireCollision(Fixture other, Contact contact)
        {
            bool enabled = true;
            // Every handler runs, and the contact stays enabled only if all of them return true;
            // Farseer 3.3 calls the delegate itself, so there only the last handler's return value
            // counts.
            if (OnCollision != null)
                foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                    enabled &= handler(this, other, contact);
            return enabled;
        }

        internal void FireSeparation(Fixture other)
        {
            OnSeparation?.Invoke(this, other);
        }

        internal bool Contains(Vector2 point)
        {
            Vector2 p = Body.Rotate(point - Center, -Body.Rotation);
            if (IsCircle) return p.LengthSquared() <= Radius * Radius;
            return Math.Abs(p.X) <= HalfSize.X && Math.Abs(p.Y) <= HalfSize.Y;
        }
    }
}
