// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        private const float Slop = 0.005f;
        private const float BounceThreshold = 1f;
        private const int Iterations = 8;

        public Vector2 Gravity;
        private readonly Dictionary<(Fixture, Fixture), Pair> pairs = new Dictionary<(Fixture, Fixture), Pair>();
        private int stamp;

        public World(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public List<Body> BodyList { get; } = new List<Body>();

        /// <summary>
        /// Contacts are solved with eight fixed velocity iterations and one positional push, and
        /// there is no joint solving, sleeping or continuous collision as there is in Farseer's
        /// step.
        /// </summary>
        public void Step(float dt)
        {
            Body[] bodies = BodyList.ToArray();
            foreach (Body b in bodies) b.IntegrateVelocity(Gravity, dt);
            UpdatePairs(bodies);
            List<Pair> active = new List<Pair>();
            foreach (Pair p in pairs.Values)
                if (p.Enabled && !p.A.IsSensor && !p.B.IsSensor && p.A.Body.World == this && p.B.Body.World == this && Prepare(p, dt))
                    active.Add(p);
            for (int i = 0; i < Iterations; i++)
                foreach (Pair p in active) SolveVelocity(p);
            foreach (Body b in bodies)
                if (b.World == this) b.IntegratePosition(dt);
            foreach (Pair p in active) PushApart(p);
        }

        public void RemoveBody(Body body)
        {
            if (!BodyList.Remove(body)) return;
            body.World = null;
            foreach (Pair p in new List<Pair>(pairs.Values))
                if (!p.Dead && (p.A.Body == body || p.B.Body == body)) Forget(p);
        }

        public void Clear()
        {
            foreach (Body b in BodyList) b.World = null;
            BodyList.Clear();
            foreach (Pair p in new List<Pair>(pairs.Values))
                if (!p.Dead) Forget(p);
        }

        public Fixture TestPoint(Vector2 point)
        {
            foreach (Body b in BodyList)
                foreach (Fixture f in b.FixtureList)
                    if (f.Contains(point)) return f;
            return null;
        }

        // Finds the touching pairs, firing OnCollision for new ones and OnSeparation for ended ones.
        // Handlers may change the world, so every pair is checked against it before use.
        private void UpdatePairs(Body[] bodies)
        {
            stamp++;
            for (int i = 0; i < bodies.Length; i++)
            {
                Body ba = bodies[i];
                // Kinematic bodies are paired here with static and with other kinematic bodies,
                // and they fire OnCollision, while Farseer only pairs fixtures where at least one
                // body is dynamic.
                if (ba.BodyType == BodyType.Static) continue;
                for (int j = 0; j < bodies.Length; j++)
                {
                    Body bb = bodies[j];
                    if (j == i || (j < i && bb.BodyType != BodyType.Static)) continue;
                    if ((ba.CollisionCategories & bb.CollidesWith) == 0 || (bb.CollisionCategories & ba.CollidesWith) == 0) continue;
                    foreach (Fixture fa in ba.FixtureList.ToArray())
                    {
                        foreach (Fixture fb in bb.FixtureList.ToArray())
                        {
                            if (ba.World != this || bb.World != this) break;
                            if (!Collide(fa, fb, out _, out _, out float depth) || depth <= -Slop) continue;
                            var key = fa.Id < fb.Id ? (fa, fb) : (fb, fa);
                            if (pairs.TryGetValue(key, out Pair p))
                            {
                                p.Stamp = stamp;
                                continue;
                            }
                            p = new Pair { A = key.Item1, B = key.Item2, Stamp = stamp };
                            pairs[key] = p;
                            bool enabled = p.A.FireCollision(p.B, p.Contact);
                            if (!p.Dead) enabled &= p.B.FireCollision(p.A, p.Contact);
                            p.Enabled = enabled;
                        }
                    }
                }
            }
            foreach (Pair p in new List<Pair>(pairs.Values))
                if (!p.Dead && p.Stamp != stamp) Forget(p);
        }

        private void Forget(Pair p)
        {
            pairs.Remove((p.A, p.B));
            p.Dead = true;
            p.A.FireSeparation(p.B);
            p.B.FireSeparation(p.A);
        }

        private bool Prepare(Pair p, float dt)
        {
            if (!Collide(p.A, p.B, out p.Normal, out p.Point, out float depth)) return false;
            Body a = p.A.Body, b = p.B.Body;
            p.InvMassA = a.InvMass;
            p.InvMassB = b.InvMass;
            p.InvInertiaA = a.InvInertia;
            p.InvInertiaB = b.InvInertia;
            Vector2 n = p.Normal, t = new Vector2(-n.Y, n.X), ra = p.Point - a.Pivot, rb = p.Point - b.Pivot;
            float kn = p.InvMassA + p.InvMassB + p.InvInertiaA * Sq(Cross(ra, n)) + p.InvInertiaB * Sq(Cross(rb, n));
            float kt = p.InvMassA + p.InvMassB + p.InvInertiaA * Sq(Cross(ra, t)) + p.InvInertiaB * Sq(Cross(rb, t));
            if (kn <= 0) return false;
            p.NormalMass = 1 / kn;
            p.TangentMass = 1 / kt;
            float vn = Vector2.Dot(b.VelocityAt(p.Point) - a.VelocityAt(p.Point), n);
            float e = Math.Max(a.Restitution, b.Restitution);
            // Bounce only fast impacts; a small gap may still be closed this step.
            p.Target = vn < -BounceThreshold ? -e * vn : depth < 0 ? depth / dt : 0;
            p.Friction = MathF.Sqrt(a.Friction * b.Friction);
            p.NormalImpulse = 0;
            p.TangentImpulse = 0;
            return true;
        }

        private static void SolveVelocity(Pair p)
        {
            Body a = p.A.Body, b = p.B.Body;
            Vector2 n = p.Normal, t = new Vector2(-n.Y, n.X);

            float vn = Vector2.Dot(b.VelocityAt(p.Point) - a.VelocityAt(p.Point), n);
            float old = p.NormalImpulse;
            p.NormalImpulse = Math.Max(old + (p.Target - vn) * p.NormalMass, 0);
            Apply(p, n * (p.NormalImpulse - old));

            float vt = Vector2.Dot(b.VelocityAt(p.Point) - a.VelocityAt(p.Point), t);
            float max = p.Friction * p.NormalImpulse;
            old = p.TangentImpulse;
            p.TangentImpulse = MathHelper.Clamp(old - vt * p.TangentMass, -max, max);
            Apply(p, t * (p.TangentImpulse - old));
        }

        private static void Apply(Pair p, Vector2 impulse)
        {
            p.A.Body.ApplyImpulseAt(-impulse, p.Point, p.InvMassA, p.InvInertiaA);
            p.B.Body.ApplyImpulseAt(impulse, p.Point, p.InvMassB, p.InvInertiaB);
        }

        // Moves the free bodies out of the overlap, split by inverse mass.
        private static void PushApart(Pair p)
        {
            float total = p.InvMassA + p.InvMassB;
            if (total <= 0 || !Collide(p.A, p.B, out Vector2 n, out _, out float depth) || depth <= 0) return;
            p.A.Body.Position -= n * (depth * p.InvMassA / total);
            p.B.Body.Position += n * (depth * p.InvMassB / total);
        }

        // Circle-circle and circle-box only; normal points from a to b, depth > 0 means overlap.
        private static bool Collide(Fixture a, Fixture b, out Vector2 normal, out Vector2 point, out float depth)
        {
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 ca = a.Center, d = b.Center - ca;
                float dist = d.Length();
                depth = a.Radius + b.Radius - dist;
                normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
                point = ca + normal * (a.Radius - depth / 2);
                return true;
            }
            if (b.IsCircle) return CircleBox(a, b, out normal, out point, out depth);
            // Two boxes never touch here, unlike Farseer, which collides any pair of polygon
            // fixtures.
            if (!a.IsCircle)
            {
                normal = point = Vector2.Zero;
                depth = 0;
                return false;
            }
            bool hit = CircleBox(b, a, out normal, out point, out depth);
            normal = -normal;
            return hit;
        }

        private static bool CircleBox(Fixture box, Fixture circle, out Vector2 normal, out Vector2 point, out float depth)
        {
            normal = point = Vector2.Zero;
            depth = 0;
            Vector2 c = circle.Center, h = box.HalfSize;
            float r = circle.Radius, rot = box.Body.Rotation;
            Vector2 p = Body.Rotate(c - box.Center, -rot);
            if (Math.Abs(p.X) > h.X + r + Slop || Math.Abs(p.Y) > h.Y + r + Slop) return false;
            Vector2 q = Vector2.Clamp(p, -h, h), n;
            if (q == p)
            {
                float dx = h.X - Math.Abs(p.X), dy = h.Y - Math.Abs(p.Y);
                if (dx < dy)
                {
                    n = new Vector2(p.X < 0 ? -1 : 1, 0);
                    depth = r + dx;
                }
                else
                {
                    n = new Vector2(0, p.Y < 0 ? -1 : 1);
                    depth = r + dy;
                }
            }
            else
            {
                Vector2 d = p - q;
                float dist = d.Length();
                n = d / dist;
                depth = r - dist;
            }
            normal = Body.Rotate(n, rot);
            point = c - normal * (r - depth / 2);
            return true;
        }

        private static float Cross(Vector2 a, Vector2 b) { return a.X * b.Y - a.Y * b.X; }
        private static float Sq(float x) { return x * x; }

        private class Pair
        {
            public Fixture A, B;
            public readonly Contact Contact = new Contact();
            public bool Enabled, Dead;
            public int Stamp;
            public Vector2 Normal, Point;
            public float InvMassA, InvMassB, InvInertiaA, InvInertiaB;
            public float NormalMass, TangentMass, Target, Friction, NormalImpulse, TangentImpulse;
        }
    }
}
