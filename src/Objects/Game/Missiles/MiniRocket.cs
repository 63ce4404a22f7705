/*
 * Defines a small rocket missile, built on the shared Missile base, drawn as a half-size rocket
 * sprite with a pulsing lens-flare sprite. The constructor sets its damage, speed and health
 * values, loads both sprites and sizes the collision shape. AddToManagers resets health and speed
 * and adds both sprites before the base registers itself. Each Activity call emits a trail
 * particle effect at the flare and keeps the flare's scale oscillating.
 */
namespace ZenriTec.Objects.Game.Missiles {
    using global::ZenriTec.Objects.Game.FX;
    using global::ZenriTec.ParticleEngine;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using Microsoft.Xna.Framework;
    public class MiniRocket : Missile {
        private readonly Sprite mSprite;
        private readonly Sprite mFlare;
        private readonly float mFlareBaseScale;

        public MiniRocket(Homeworld origin, Homeworld target, string cmName) : base(origin, target, cmName) {
            mType = MissileType.MiniRocket;
            mHealthDamage = 10;
            mBaseSpeed = 3f;
            UpdateDirection();
            mBaseHealth = 10;

            mSprite = new Sprite { 
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\rocket", cmName)
            };
            mSprite.AttachTo(this, false);
            // Half of the texture's half-size in world units, so the rocket draws at half its
            // pixel size; the same number becomes the flare's pulse baseline and, below, the
            // collision radius.
            mFlareBaseScale = mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z) * 0.5f;
            mSprite.ScaleY = 0.5f * mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z) * 0.5f;

            mFlare = new Sprite {
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\particles\\LensFlare", cmName)
            };
            mFlare.AttachTo(this, false);
            mFlare.Z = 0.001f;
            // The flare starts at 0.8 of its pixel size.
            mFlare.ScaleX = 0.5f * mFlare.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;
            mFlare.ScaleY = 0.5f * mFlare.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;

            mCollisionShape.Radius = mSprite.ScaleX;
        }

        public override void AddToManagers() {
            // Health and speed are reset from the base values on each add, so a reused rocket
            // starts undamaged at base speed.
            mHealth = mBaseHealth;
            mSpeed = mBaseSpeed;
            SpriteManager.AddSprite(mFlare);
            mFlare.AttachTo(this, false);
            // Offsets the flare 0.4 units down from the rocket's centre in the rocket's local
            // space.
            mFlare.RelativeY = -0.4f;

            SpriteManager.AddSprite(mSprite);
            mSprite.AttachTo(this, false);

            base.AddToManagers();
        }

        public override void RemoveFromManagers() {
            SpriteManager.RemoveSprite(mSprite);
            SpriteManager.RemoveSprite(mFlare);
            base.RemoveFromManagers();
        }

        public override void setScale(float x, float y) {
            mSprite.ScaleX = x;
            mSprite.ScaleY = y;
            mFlare.ScaleX = x;
            mFlare.ScaleY = y;
            base.setScale(x, y);
        }

        public override void Explode() {
            FXManager.Instance.AddExplosion(ExplosionType.SmallParticle, Position);
        }
        public override void Activity() {
            ParticleManager.Instance.TriggerEffect("SmallRocketTrail", mFlare.Position);

            // Keeps the flare pulsing. At or above baseline+2 it shrinks at a random 1 to 4 units
            // per second, and at or below baseline+1.2 it grows at 1 to 4; in between, the last
            // velocity carries on. Example: NextDouble 0.5 gives -2.5 or 2.5.
            if(mFlare.ScaleX >= mFlareBaseScale + 2f) {
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = -4f + (float)FlatRedBallServices.Random.NextDouble() * 3f;
            } else if(mFlare.ScaleX <= mFlareBaseScale + 1.2f) {
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = 4f - (float)FlatRedBallServices.Random.NextDouble() * 3f;
            }
        }
    }
}
