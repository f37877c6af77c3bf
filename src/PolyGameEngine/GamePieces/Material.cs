using Microsoft.Xna.Framework.Graphics;

namespace PolyGameEngine.GamePieces
{
    /// <summary>
    /// What a piece is made of: its look, name, friction and bounce.
    /// </summary>
    public class Material
    {
        public Texture2D Texture;
        public string Identifier;
        public float Friction;
        public float Restitution;

        public Material(Texture2D texture, string identifier, float friction, float restitution)
        {
            Texture = texture;
            Identifier = identifier;
            Friction = friction;
            Restitution = restitution;
        }

        public Material(Texture2D texture, string identifier)
            : this(texture, identifier, 0.8f, 0.2f)
        {
        }
    }
}
