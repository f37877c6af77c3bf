using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using PolyGameEngine.Tools;

namespace PolyGameEngine.GamePieces.Common
{
    /// <summary>
    /// A static box one frame of its sprite sheet in size (frames are square, the sheet's height), with an effect
    /// sensor of the same size at EffectOffset; shows the next frame every animationSpeed updates.
    /// </summary>
    public class AnimatedRectangleEffectGamePiece : EffectTile
    {
        int animationSpeed;
        int updates;

        public AnimatedRectangleEffectGamePiece(PhysicsGame PhysicsGame, World World, Material Material, Vector2 Position, Vector2 EffectOffset, float Rotation, Texture2D SpriteSheet, int AnimationSpeed, float DrawingDepth, int saveLineIndex, string GPID)
            : base(PhysicsGame, World, Material, BodyFactory.CreateRectangle(World, ConvertUnits.ToSimUnits(SpriteSheet.Height), ConvertUnits.ToSimUnits(SpriteSheet.Height), 1, ConvertUnits.ToSimUnits(Position)),
                new Sprite(SpriteSheet, SpriteSheet.Height, SpriteSheet.Height), new Vector2(SpriteSheet.Height), Rotation, DrawingDepth, saveLineIndex, GPID)
        {
            animationSpeed = AnimationSpeed;
            float frame = ConvertUnits.ToSimUnits(SpriteSheet.Height);
            Fixture effect = FixtureFactory.AttachRectangle(frame, frame, 1, ConvertUnits.ToSimUnits(EffectOffset), body);
            effect.IsSensor = true;
            effect.UserData = this;
            effect.OnCollision += HandleDefaultEffect;
            effect.OnSeparation += HandleDefaultAfterEffect;
        }

        public override void Update(GameTime gameTime)
        {
            if (++updates >= animationSpeed)
            {
                updates = 0;
                sprite.Source.X = (sprite.Source.X + sprite.Source.Width) % sprite.Texture.Width;
            }
            base.Update(gameTime);
        }
    }
}
