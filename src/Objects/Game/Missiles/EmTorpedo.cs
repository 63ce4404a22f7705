/*
 * Defines an EM torpedo missile with fixed damage, speed and health, drawn as three glow sprites
 * attached to the missile. The constructor sets the stats and builds and sizes the sprites.
 * AddToManagers resets speed and health, registers the sprites and sizes the collision circle
 * before the base registration; RemoveFromManagers undoes the sprite part. Activity makes each
 * sprite's scale pulse between bounds at random speeds, and Explode spawns a small blue particle
 * explosion at the missile's position.
 */
using ZenriTec.Objects.Game.FX;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace ZenriTec.Objects.Game.Missiles
{
    public class EmTorpedo : Missile
    {
        readonly Sprite mSprite;
        readonly Sprite mSprite2;
        readonly Sprite mFlare;

        readonly float mFlareBaseScale;
        readonly float mSprite2BaseScale;

        // ---------------------------------------------------------------------
        public EmTorpedo(Homeworld origin, Homeworld target, string cmName)
            : base(origin, target, cmName)
        {
            mType = MissileType.EMTorpedo;
            mHealthDamage = 5;
            mBaseSpeed = 4f;
            UpdateDirection();
            mBaseHealth = 5;

            //---------------------------------------------
            // Particle effect
            mFlare = new Sprite { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\particles\LensFlare", cmName) };
            mFlare.AttachTo(this, false);

            // Each scale is half the texture's size in world units times a factor: a 64-pixel-wide
            // texture at 1 pixel per unit gives 0.5 * 64 * 0.5 = 16. The flare's Z is read here,
            // before it is set to 0.001 below.
            mFlare.ScaleX = 0.5f * (mFlare.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z)) * 0.5f;
            mFlare.ScaleY = 0.5f * (mFlare.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z)) * 0.5f;
            mFlare.Z = 0.001f;

            // Additive blending with red at 0.5 gives a cyan tint, and the two sprites spin in
            // opposite directions at different rates.
            mSprite2 = new Sprite { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\particles\spikey001", cmName), Red = 0.5f, Green = 1, Blue = 1, ColorOperation = ColorOperation.Add, RelativeRotationZVelocity = -1.5f };
            mSprite2.AttachTo(this, false);

            mSprite = new Sprite { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\particles\star", cmName), Red = 0.5f, Green = 1, Blue = 1, Alpha = 0.5f, ColorOperation = ColorOperation.Add, RelativeRotationZVelocity = 2 };
            mSprite.AttachTo(this, false);

            // The base scales are kept so that Activity can pulse around the sizes set at
            // construction.
            mFlareBaseScale = mSprite.ScaleX = 0.5f * (mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)) * 0.1f;
            mSprite.ScaleY = 0.5f * (mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)) * 0.1f;

            mSprite2BaseScale = mSprite2.ScaleX = 0.5f * (mSprite2.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite2.Z)) * 0.2f;
            mSprite2.ScaleY = 0.5f * (mSprite2.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite2.Z)) * 0.2f;
            //---------------------------------------------
        }

        public override void AddToManagers()
        {
            // Speed and health are reset on every registration, so a torpedo added again after
            // removal starts fresh.
            mSpeed = mBaseSpeed;
            mHealth = mBaseHealth;

            SpriteManager.AddSprite(mFlare);
            mFlare.AttachTo(this, false);

            SpriteManager.AddSprite(mSprite2);
            mSprite2.AttachTo(this, false);

            SpriteManager.AddSprite(mSprite);
            mSprite.AttachTo(this, false);

            // The collision radius is taken here from the star sprite's half-width at the moment
            // of registration.
            mCollisionShape.Radius = mSprite.ScaleX;
            base.AddToManagers();
        }

        public override void RemoveFromManagers()
        {
            SpriteManager.RemoveSprite(mSprite);
            SpriteManager.RemoveSprite(mSprite2);
            SpriteManager.RemoveSprite(mFlare);

            base.RemoveFromManagers();
        }

        public override void setScale(float x, float y)
        {
            // The spiked sprite keeps its own size; only the star and the flare follow the new
            // scale.
            mSprite.ScaleX = x;
            mSprite.ScaleY = y;
            mFlare.ScaleX = x;
            mFlare.ScaleY = y;
            base.setScale(x, y);
        }

        public override void Explode()
        {
            FXManager.Instance.AddExplosion(ExplosionType.SmallParticleBlue, Position);
        }

        public override void Activity()
        {
            // When a scale passes its upper bound it gets a negative velocity and shrinks; at its
            // lower bound it takes a new velocity from the second formula. For example, with
            // NextDouble at 0.5 the star's X velocity at the top becomes -4 + 1.5 = -2.5. Between
            // the bounds the velocity is left alone, so the size keeps drifting until it reaches
            // the next bound.
            if (mSprite.ScaleX >= 1.05f) mSprite.ScaleXVelocity = -4 + (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
            else if (mSprite.ScaleX <= 0.5f) mSprite.ScaleXVelocity = 2 - (float)FlatRedBallServices.Random.NextDouble() * 3.0f;

            if (mSprite.ScaleY >= 1.05f) mSprite.ScaleYVelocity = -4 + (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
            else if (mSprite.ScaleY <= 0.5f) mSprite.ScaleYVelocity = 4 - (float)FlatRedBallServices.Random.NextDouble() * 3.0f;

            if (mSprite2.ScaleX >= mSprite2BaseScale + 0.5f) mSprite2.ScaleXVelocity = -2 + (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
            else if (mSprite2.ScaleX <= mSprite2BaseScale) mSprite2.ScaleXVelocity = 4 - (float)FlatRedBallServices.Random.NextDouble() * 3.0f;

            if (mSprite2.ScaleY >= mSprite2BaseScale + 0.5f) mSprite2.ScaleYVelocity = -3 + (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
            else if (mSprite2.ScaleY <= mSprite2BaseScale) mSprite2.ScaleYVelocity = 4 - (float)FlatRedBallServices.Random.NextDouble() * 3.0f;

            // Flare X and Y share one velocity, so the flare grows and shrinks evenly, within a
            // range from 1.1 to 1.7 above mFlareBaseScale.
            if (mFlare.ScaleX >= mFlareBaseScale + 1.7f) mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = -4 + (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
            else if (mFlare.ScaleX <= mFlareBaseScale + 1.1f) mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = 4 - (float)FlatRedBallServices.Random.NextDouble() * 3.0f;
        }
    }
}
