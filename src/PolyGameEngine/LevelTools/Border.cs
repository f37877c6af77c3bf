/*
 * Builds four static wall bodies, each Thickness pixels thick, lining the inside of a level of the
 * given pixel size. It keeps only their rectangles, to stretch the texture over each wall; the
 * bodies are held by the World.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.GamePieces;
using PolyGameEngine.Tools;

namespace PolyGameEngine.LevelTools
{
    /// <summary>
    /// Static walls along the four edges of the level, inside (0,0)-Size, drawn with a texture.
    /// </summary>
    public class Border : DrawableGameComponent
    {
        const int Thickness = 10;
        Rectangle[] walls;
        Texture2D texture;
        SpriteBatch spriteBatch;

        public Border(PhysicsGame PhysicsGame, World World, Vector2 Size, Texture2D Texture)
            : base(PhysicsGame)
        {
            texture = Texture;
            spriteBatch = PhysicsGame.spriteBatch;
            walls = new Rectangle[]
            {
                new Rectangle(0, 0, (int)Size.X, Thickness),
                new Rectangle(0, (int)Size.Y - Thickness, (int)Size.X, Thickness),
                new Rectangle(0, 0, Thickness, (int)Size.Y),
                new Rectangle((int)Size.X - Thickness, 0, Thickness, (int)Size.Y)
            };
            // Farseer places rectangles by their centre, so each wall's centre is converted; for
            // an 800 by 600 level the bottom wall 0,590,800,10 centres at 400,595.
            foreach (Rectangle wall in walls)
                BodyFactory.CreateRectangle(World, ConvertUnits.ToSimUnits(wall.Width), ConvertUnits.ToSimUnits(wall.Height), 1, ConvertUnits.ToSimUnits(wall.Center.ToVector2()));
        }

        public override void Draw(GameTime gameTime)
        {
            // Walls are shifted by the shared screen offset, truncated to whole pixels, so they
            // stay aligned with the pieces.
            foreach (Rectangle wall in walls)
                spriteBatch.Draw(texture, new Rectangle(wall.X + (int)GamePiece._ScreenOffset.X, wall.Y + (int)GamePiece._ScreenOffset.Y, wall.Width, wall.Height), Color.White);
        }
    }
}
