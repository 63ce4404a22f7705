using System;
using System.Collections.Generic;
using System.Linq;

using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Circle = FlatRedBall.Math.Geometry.Circle;

namespace ZenriTec.Objects.Game.Missiles {
    /// <summary>
    /// Base class for objects involving rockets.
    /// </summary>
    public class Missile : PositionedObject, Base.IPoolable {
        #region Fields

        /// <summary>
        /// Sprites point along +Y while Atan2 measures from +X, so a quarter turn is subtracted.
        /// </summary>
        protected const float mFacingOffset = MathHelper.PiOver2;

        protected readonly Circle mCollisionShape;

        protected Homeworld mOrigin;
        protected Homeworld mTarget;

        protected MissileType mType;

        protected double mTimeToDie;

        protected int mBaseHealth = 10;
        protected int mHealth = 10;
        protected int mHealthDamage = 10;

        protected float mBaseSpeed = 1;
        protected float mSpeed = 1;
        protected double mTimeToLive = 1.0;
        #endregion

        #region Constructor

        public Missile(Homeworld origin, Homeworld target, string cmName) {
            mOrigin = origin;
            mTarget = target;

            if (mOrigin != null) {
                X = mOrigin.X;
                Y = mOrigin.Y;
            }
            mCollisionShape = new Circle();
            // The false flag does not change the shape's position on attach; it is hidden and used
            // only for hit tests.
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Visible = false;

            if (mTarget != null) {
                // Same aim as UpdateDirection; needs the origin position set first so the angle is
                // taken from the launch point.
                RotationZ = (float)Math.Atan2(mTarget.Y - Y, mTarget.X - X) - mFacingOffset;
                // Normalize of a zero vector gives NaN, so origin and target must not share a
                // position.
                Velocity = Vector3.Normalize(mTarget.Position - Position) * mBaseSpeed;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds this to the SpriteManager.
        /// </summary>
        public virtual void AddToManagers() {
            SpriteManager.AddPositionedObject(this);
        }

        /// <summary>
        /// Removes this from the SpriteManager and ShapeManager.
        /// </summary>
        public virtual void RemoveFromManagers() {
            SpriteManager.RemovePositionedObject(this);
            // The shape is removed from ShapeManager even though nothing here adds it there.
            ShapeManager.Remove(mCollisionShape);
        }

        /// <summary>
        /// Speed is ignored; velocity always uses BaseSpeed.
        /// </summary>
        public virtual void UpdateDirection() {
            if (mTarget != null) {
                RotationZ = (float)Math.Atan2(mTarget.Y - Y, mTarget.X - X) - mFacingOffset;
                Velocity = Vector3.Normalize(mTarget.Position - Position) * mBaseSpeed;
            }
        }

        #region IActivity members

        public virtual void Activity() {
        }

        /// <summary>
        /// Creates an explosion effect based on the <see cref="Missile"/> subtype.
        /// </summary>
        public virtual void Explode() {
        }

        #endregion

        public virtual void setScale(float x, float y) {
            // Only x is used: the circle's radius follows the horizontal scale.
            mCollisionShape.Radius = x;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Missile's collision shape.
        /// </summary>
        public Circle CollisionShape { get { return mCollisionShape; } }

        /// <summary>
        /// Damage the missile inflicts when it hits something.
        /// </summary>
        public int HealthDamage { get { return mHealthDamage; } set { mHealthDamage = value; } }

        /// <summary>
        /// Homeworld the missile is traveling toward.
        /// </summary>
        public Homeworld Target { get { return mTarget; } set { mTarget = value; } }

        /// <summary>
        /// Homeworld that the missile launched from. Can be null.
        /// </summary>
        public Homeworld Origin { get { return mOrigin; } set { if (value != null) Position = value.Position; mOrigin = value; } }

        /// <summary>
        /// Base traveling speed of the missile.
        /// </summary>
        public float BaseSpeed { get { return mBaseSpeed; } set { mBaseSpeed = value; } }

        /// <summary>
        /// Speed modified by external forces.
        /// </summary>
        public float Speed { get { return mSpeed; } set { mSpeed = value; } }

        /// <summary>
        /// Missile's Missile Type.
        /// </summary>
        public MissileType Type { get { return mType; } set { mType = value; } }

        /// <summary>
        /// Base health of the missile.
        /// </summary>
        public int BaseHealth { get { return mBaseHealth; } set { mBaseHealth = value; } }

        /// <summary>
        /// Missile's health.
        /// </summary>
        public int Health { get { return mHealth; } set { mHealth = value; } }

        #region ILinkable members

        /// <summary>
        /// Index and Used are the pool slot and whether it is in use.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        #endregion

        public double TimeToDie { get { return mTimeToDie; } set { mTimeToDie = value; } }

        public double TimeToLive { get { return mTimeToLive; } set { mTimeToLive = value; } }

        #endregion
    }
}
