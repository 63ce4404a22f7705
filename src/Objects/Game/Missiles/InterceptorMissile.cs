/*
 * Defines a homing missile that steers each frame toward a fleet, or toward its target homeworld
 * when no fleet is near. The first UpdateDirection call that finds a fleet with a different owner
 * within 1000 units locks onto it, and later calls keep chasing that fleet. Each frame, Activity
 * also emits a trail effect at the flare and makes the flare pulse between two sizes tied to the
 * rocket sprite's scale. AddToManagers restores health and speed from their base values, so each
 * reuse starts fresh.
 */
using System;
using System.Linq;

using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.FX;

using FlatRedBall;
using FlatRedBall.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall.Math;

namespace ZenriTec.Objects.Game.Missiles {
    public class InterceptorMissile : Missile {
        #region Fields

        private readonly Sprite mSprite;
        private readonly Sprite mFlare;

        /// <summary>
        /// The rocket sprite's starting ScaleX, used as the baseline for the flare's pulse range.
        /// </summary>
        private readonly float mFlareBaseScale;

        /// <summary>
        /// Null until UpdateDirection finds a fleet or a caller sets FleetTarget.
        /// </summary>
        private Fleet mFleetTarget;

        private int mFleetDamage = 50;
        #endregion

        #region Constructor

        public InterceptorMissile(Homeworld origin, Homeworld target, string cmName) : base(origin, target, cmName) {
            mType = MissileType.Interceptor;
            mHealthDamage = 1;
            mBaseSpeed = 8.0f;
            mBaseHealth = 10;
            mTimeToLive = 5;

            mSprite = new Sprite() {
                                       Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\rocket", cmName)
                                   };
            mSprite.AttachTo(this, false);

            // The rocket is drawn at 30% of its texture's pixel size; e.g. a 64-pixel-wide texture
            // at 10 pixels per unit gives 0.5 * 64 / 10 * 0.3 = 0.96.
            mFlareBaseScale = mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z) * 0.3f;
            mSprite.ScaleY = 0.5f * mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z) * 0.3f;

            mFlare = new Sprite() {
                                      Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare", cmName)
                                  };
            mFlare.AttachTo(this, false);
            mFlare.Z = 0.001f;
            // The flare is drawn at 80% of its texture's pixel size and is tinted orange by the
            // color values below.
            mFlare.ScaleX = 0.5f * mFlare.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;
            mFlare.ScaleY = 0.5f * mFlare.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFlare.Z) * 0.8f;
            mFlare.Red = 1;
            mFlare.Green = 0.6f;
            mFlare.Blue = 0.2f;
            mFlare.ColorOperation = ColorOperation.Modulate2X;

            // The collision radius matches the rocket's half-width.
            mCollisionShape.Radius = mSprite.ScaleX;
        }

        #endregion

        #region Methods

        public override void AddToManagers() {
            // Health and speed are reset here and not in the constructor, so each time the missile
            // is added again it starts from the base values.
            mHealth = mBaseHealth;
            mSpeed = mBaseSpeed;
            SpriteManager.AddSprite(mFlare);
            mFlare.AttachTo(this, false);
            // Rotation subtracts a quarter turn from the heading, so the rocket's local +Y points
            // forward and this offset puts the flare at the tail.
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

        /// <summary>
        /// Sets the scale of the rocket.
        /// </summary>
        /// <param name="x">The x scale.</param>
        /// <param name="y">The y scale.</param>
        public override void setScale(float x, float y) {
            mSprite.ScaleX = x;
            mSprite.ScaleY = y;
            mFlare.ScaleX = x;
            mFlare.ScaleY = y;
            base.setScale(x, y);
        }

        #region Missile Methods

        public override void Explode() {
            FXManager.Instance.AddExplosion(ExplosionType.SmallParticle, Position);
        }

        #endregion

        #region IActivity Methods

        public override void Activity() {
            UpdateDirection();

            ParticleEngine.ParticleManager.Instance.TriggerEffect("SmallRocketTrail", mFlare.Position);
            // Between the two thresholds the velocity stays unchanged, so the flare swings between
            // about base+1.2 and base+2. Above base+2 it shrinks at 1 to 4 units per second, and
            // below base+1.2 it grows at the same rate. With a base of 0.96 it turns around at
            // 2.96 and 2.16.
            if (mFlare.ScaleX >= mFlareBaseScale + 2) {
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = -4 + (float)FlatRedBallServices.Random.NextDouble() * 3;
            }
            else if (mFlare.ScaleX <= mFlareBaseScale + 1.2f)
                mFlare.ScaleXVelocity = mFlare.ScaleYVelocity = 4 - (float)FlatRedBallServices.Random.NextDouble() * 3;
        }

        public override void UpdateDirection() {
            if (mFleetTarget != null) {
                RotationZ = (float)System.Math.Atan2(mFleetTarget.Y - Y, mFleetTarget.X - X) - mFacingOffset;
                Velocity = Vector3.Normalize(mFleetTarget.Position - Position) * mBaseSpeed;
            }
            else{
                Fleet target = null;
                double min = 1000;
                // Only fleets whose owner differs from the origin homeworld's owner count. The
                // nearest one strictly closer than 1000 units wins, and on a tie the first one
                // found is kept.
                foreach (Fleet f in FleetManager.Instance.ActiveFleets.Where(f => f.Owner != mOrigin.Owner)) {
                    double distance = System.Math.Sqrt((X - f.X) * (X - f.X) + (Y - f.Y) * (Y - f.Y));
                    if (distance < min) {
                        min = distance;
                        target = f;
                    }
                }
                if (target != null) {
                    mFleetTarget = target;
                    RotationZ = (float)System.Math.Atan2(mFleetTarget.Y - Y, mFleetTarget.X - X) - mFacingOffset;
                    Velocity = Vector3.Normalize(mFleetTarget.Position - Position) * mBaseSpeed;
                    return;
                }
                // With no fleet in range the missile heads for the target homeworld, and the
                // search runs again on the next call.
                RotationZ = (float)System.Math.Atan2(mTarget.Y - Y, mTarget.X - X) - mFacingOffset;
                Velocity = Vector3.Normalize(mTarget.Position - Position) * mBaseSpeed;
            }
        }

        #endregion

        #endregion

        #region Properties

        public Fleet FleetTarget { get { return mFleetTarget; } set { mFleetTarget = value; } }
        
        public int FleetDamage { get { return mFleetDamage; } set { mFleetDamage = value; } }

        #endregion
    }
}
