// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics.DebugViews
{
    // Draws every fixture's outline as lines, in sim units.
    public class DebugViewXNA
    {
        private const int CircleSegments = 16;
        private readonly World world;
        private readonly List<VertexPositionColor> lines = new List<VertexPositionColor>();
        private GraphicsDevice device;
        private BasicEffect effect;

        public DebugViewXNA(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// The content argument is ignored here; Farseer's own debug view loads its font through
        /// it.
        /// </summary>
        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
            this.device = device;
            effect = new BasicEffect(device) { VertexColorEnabled = true };
        }

        /// <summary>
        /// Only fixture outlines are drawn here, while Farseer's own view also fills shapes and, by
        /// its flags, can show joints, bounding boxes and other data.
        /// </summary>
        public void RenderDebugData(ref Matrix projection, ref Matrix view)
        {
            lines.Clear();
            foreach (Body body in world.BodyList)
            {
                foreach (Fixture f in body.FixtureList)
                {
                    Color color = f.IsSensor ? Color.Gold
                        : body.BodyType == BodyType.Static ? new Color(128, 230, 128)
                        : body.BodyType == BodyType.Kinematic ? new Color(128, 128, 230)
                        : new Color(230, 180, 180);
                    Vector2 c = f.Center;
                    if (f.IsCircle)
                    {
                        for (int i = 0; i < CircleSegments; i++)
                        {
                            float a0 = MathHelper.TwoPi * i / CircleSegments, a1 = MathHelper.TwoPi * (i + 1) / CircleSegments;
                            Line(c + f.Radius * new Vector2(MathF.Cos(a0), MathF.Sin(a0)), c + f.Radius * new Vector2(MathF.Cos(a1), MathF.Sin(a1)), color);
                        }
                        Line(c, c + Body.Rotate(new Vector2(f.Radius, 0), body.Rotation), color);
                    }
                    else
                    {
                        Vector2 h = f.HalfSize;
                        Vector2[] corners = { new Vector2(-h.X, -h.Y), new Vector2(h.X, -h.Y), new Vector2(h.X, h.Y), new Vector2(-h.X, h.Y) };
                        for (int i = 0; i < 4; i++)
                            Line(c + Body.Rotate(corners[i], body.Rotation), c + Body.Rotate(corners[(i + 1) % 4], body.Rotation), color);
                    }
                }
            }
            if (effect == null || lines.Count == 0) return;
            effect.Projection = projection;
            effect.View = view;
            effect.World = Matrix.Identity;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.LineList, lines.ToArray(), 0, lines.Count / 2);
            }
        }

        private void Line(Vector2 a, Vector2 b, Color color)
        {
            lines.Add(new VertexPositionColor(new Vector3(a, 0), color));
            lines.Add(new VertexPositionColor(new Vector3(b, 0), color));
        }
    }
}
