// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1,
        Cat10 = 512,
        All = int.MaxValue
    }

    public class Body
    {
        private float inertia;
        private bool inertiaSet;
        private Vector2 force;
        private float torque;
        internal FixedRevoluteJoint Joint;

        internal Body(World world)
        {
            World = world;
            world.BodyList.Add(this);
        }

        public World World { get; internal set; }
        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }
        public BodyType BodyType { get; set; } = BodyType.Static;
        public float Friction { get; set; } = 0.2f;
        public float Restitution { get; set; }
        public Category CollisionCategories { get; set; } = Category.Cat1;
        public Category CollidesWith { get; set; } = Category.All;
        public object UserData { get; set; }
        public List<Fixture> FixtureList { get; } = new List<Fixture>();

        public bool IsSensor
        {
            get { return FixtureList.TrueForAll(f => f.IsSensor); }
            set { foreach (Fixture f in FixtureList) f.IsSensor = value; }
        }

        /// <summary>
        /// Summed from the fixtures on every read and for every body type, unlike Farseer, where
        /// static and kinematic bodies have zero mass.
        /// </summary>
        public float Mass
        {
            get
            {
                float m = 0;
                foreach (Fixture f in FixtureList) m += f.Density * f.Area;
                return m;
            }
        }

        public float Inertia
        {
            get
            {
                if (inertiaSet) return inertia;
                float i = 0;
                foreach (Fixture f in FixtureList) i += f.LocalInertia;
                return i;
            }
            set
            {
                inertia = value;
                inertiaSet = true;
            }
        }

        public void ApplyForce(Vector2 force) { this.force += force; }
        public void ApplyTorque(float torque) { this.torque += torque; }

        /// <summary>
        /// Static and kinematic bodies are pushed here as well, while Farseer ignores impulses on
        /// bodies that are not dynamic.
        /// </summary>
        public void ApplyLinearImpulse(Vector2 impulse)
        {
            float m = Mass;
            LinearVelocity += impulse / (m > 0 ? m : 1);
        }

        // Only free dynamic bodies are moved by contacts; pinned ones are still turned by them.
        internal bool Movable { get { return BodyType == BodyType.Dynamic && Joint == null; } }
        internal float InvMass { get { float m = Mass; return Movable && m > 0 ? 1 / m : 0; } }
        internal float InvInertia { get { float i = Inertia; return BodyType == BodyType.Dynamic && i > 0 ? 1 / i : 0; } }
        internal Vector2 Pivot { get { return Joint != null ? Joint.WorldAnchor : Position; } }

        internal Vector2 VelocityAt(Vector2 point)
        {
            Vector2 r = point - Pivot;
            return LinearVelocity + AngularVelocity * new Vector2(-r.Y, r.X);
        }

        internal void ApplyImpulseAt(Vector2 impulse, Vector2 point, float invMass, float invInertia)
        {
            Vector2 r = point - Pivot;
            LinearVelocity += impulse * invMass;
            AngularVelocity += (r.X * impulse.Y - r.Y * impulse.X) * invInertia;
        }

        internal void IntegrateVelocity(Vector2 gravity, float dt)
        {
            if (BodyType == BodyType.Dynamic)
            {
                float i = Inertia;
                if (i > 0) AngularVelocity += torque / i * dt;
                // A pinned body is held by zeroing its velocity and then, in IntegratePosition,
                // placing it exactly on the anchor; Farseer instead solves the joint as a
                // constraint alongside the contacts.
                if (Joint != null)
                {
                    LinearVelocity = Vector2.Zero;
                }
                else
                {
                    float m = Mass;
                    LinearVelocity += (gravity + force / (m > 0 ? m : 1)) * dt;
                }
            }
            force = Vector2.Zero;
            torque = 0;
        }

        internal void IntegratePosition(float dt)
        {
            if (BodyType == BodyType.Static) return;
            Rotation += AngularVelocity * dt;
            if (Joint != null) Position = Joint.WorldAnchor - Rotate(Joint.LocalAnchor, Rotation);
            else Position += LinearVelocity * dt;
        }

        internal static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = MathF.Cos(angle), s = MathF.Sin(angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }
    }
}
