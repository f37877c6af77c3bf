/*
 * Joins a Farseer body to a sprite. The constructor copies the material's friction and restitution
 * onto the body and tags the body and its current fixtures with the piece as UserData. It also
 * hooks their collision and separation events to virtual handlers for subclasses. Properties
 * convert between the body's sim units and pixels, and Draw places the sprite at the body's
 * position plus the shared screen offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces
{
    /// <summary>
    /// A texture, the source rectangle drawn from it, and an origin at that rectangle's centre, so
    /// the sprite rotates about the body's centre.
    /// </summary>
    public class Sprite
    {
        public Texture2D Texture;
        public Rectangle Source;
        public Vector2 Origin;

        public Sprite(Texture2D texture, int width, int height)
        {
            Texture = texture;
            Source = new Rectangle(0, 0, width, height);
            Origin = new Vector2(width / 2f, height / 2f);
        }

        public Sprite(Texture2D texture)
            : this(texture, texture.Width, texture.Height)
        {
        }
    }

    /// <summary>
    /// A piece of a level: a physics body drawn with a sprite, in pixels on screen and metres in the world.
    /// </summary>
    public class GamePiece : DrawableGameComponent
    {
        /// <summary>
        /// A pixel offset shared by every piece and by Border, added when drawing to shift the
        /// whole level on screen.
        /// </summary>
        public static Vector2 _ScreenOffset;
        public Body body;
        public World world;
        public Material material;
        public string GPID;
        public int SaveLineIndex;
        public SpriteBatch spriteBatch;
        public Sprite sprite;
        public float drawingDepth;
        protected Vector2 size;

        public GamePiece(PhysicsGame PhysicsGame, World World, Material Material, Body Body, Sprite Sprite, Vector2 Size, float Rotation, float DrawingDepth, int saveLineIndex, string gpid)
            : base(PhysicsGame)
        {
            world = World;
            material = Material;
            body = Body;
            sprite = Sprite;
            size = Size;
            drawingDepth = DrawingDepth;
            SaveLineIndex = saveLineIndex;
            GPID = gpid;
            spriteBatch = PhysicsGame.spriteBatch;
            // Rotation arrives in degrees and is stored on the body in radians.
            rotation = MathHelper.ToRadians(Rotation);
            body.Friction = Material.Friction;
            body.Restitution = Material.Restitution;
            body.UserData = this;
            // Only fixtures present now are tagged and hooked; a fixture attached later, like an
            // effect sensor, needs its own UserData and handlers.
            foreach (Fixture fixture in body.FixtureList)
            {
                fixture.UserData = this;
                fixture.OnCollision += HandleDefaultCollision;
                fixture.OnSeparation += HandleDefaultAfterCollision;
            }
        }

        public Vector2 position
        {
            get { return ConvertUnits.ToDisplayUnits(body.Position); }
            set { body.Position = ConvertUnits.ToSimUnits(value); }
        }

        public Vector2 Velocity
        {
            get { return ConvertUnits.ToDisplayUnits(body.LinearVelocity); }
            set { body.LinearVelocity = ConvertUnits.ToSimUnits(value); }
        }

        public float rotation
        {
            get { return body.Rotation; }
            set { body.Rotation = value; }
        }

        public float friction
        {
            get { return body.Friction; }
            set { body.Friction = value; }
        }

        public BodyType bodyType
        {
            get { return body.BodyType; }
            set { body.BodyType = value; }
        }

        public Vector2 ConvertToSim(Vector2 display)
        {
            return ConvertUnits.ToSimUnits(display);
        }

        public virtual bool HandleDefaultCollision(Fixture ThisFixture, Fixture OtherFixture, Contact Contact)
        {
            return true;
        }

        public virtual void HandleDefaultAfterCollision(Fixture ThisFixture, Fixture OtherFixture)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            // Scale is size divided by the source rectangle, so a 50 by 50 tile drawn from a 200
            // by 100 texture uses scale 0.25 by 0.5.
            spriteBatch.Draw(sprite.Texture, position + _ScreenOffset, sprite.Source, Color.White, rotation, sprite.Origin,
                new Vector2(size.X / sprite.Source.Width, size.Y / sprite.Source.Height), SpriteEffects.None, drawingDepth);
        }
    }
}
