/*
 * Builds the matrices the physics debug view draws with. The projection spans the viewport in sim
 * units, with y pointing down. Update rebuilds the view from Position and Zoom, so MoveCamera and
 * Zoom changes show only after the next Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;

namespace PolyGameEngine.Debug
{
    /// <summary>
    /// The physics debug view's camera, in sim units: top left at Position, scaled by Zoom.
    /// </summary>
    public class Camera2D
    {
        public Matrix SimProjection;
        public Matrix SimView = Matrix.Identity;
        public float Zoom = 1f;
        Vector2 Position;

        public Camera2D(GraphicsDevice device)
        {
            SimProjection = Matrix.CreateOrthographicOffCenter(0, ConvertUnits.ToSimUnits(device.Viewport.Width), ConvertUnits.ToSimUnits(device.Viewport.Height), 0, 0, 1);
        }

        public void MoveCamera(Vector2 amount)
        {
            Position += amount;
        }

        public void Update(GameTime gameTime)
        {
            // Translating before scaling keeps Position at the top left corner while zooming.
            SimView = Matrix.CreateTranslation(-Position.X, -Position.Y, 0) * Matrix.CreateScale(Zoom);
        }
    }
}
