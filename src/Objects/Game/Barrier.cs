/*
 * A vertical barrier drifts along X and wipes out whichever home planet it touches. The
 * constructor builds a sprite as tall as the screen and a narrower, hidden collision rectangle.
 * AddToManagers must run before Activity because it creates the sparkle proxy and registers the
 * object and sprite. Each frame, Activity stretches the sparkles along the barrier and tests both
 * players' planets, while UpdateVelocity nudges the speed and clamps it.
 */
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using ProjectMercury.Proxies;
using FlatRedBall.Graphics;
using System.Collections.Generic;
using ZenriTec.ParticleEngine;

namespace ZenriTec.Objects.Game {
    public class Barrier : PositionedObject {
        private PointToPointProxy mSparkleProxy;

        private readonly Sprite mSprite;
        private readonly List<Layer> mLayers;
        private readonly AxisAlignedRectangle mCollisionShape;

        private float mMinVelocity = -0.75f;
        private float mMaxVelocity = 0.75f;

        public Barrier(string cmName, List<Layer> layers) {
            mLayers = layers;

            mSprite = new Sprite {
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\barrier1", cmName),
                Z = -5
            };
            // Scale is a half-extent, so half the texture width over pixels per unit draws the
            // sprite at its native width. The height uses the configured vertical resolution, so
            // the sprite spans the full screen.
            mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z);
            mSprite.ScaleY = 0.5f * Config.ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z);

            mCollisionShape = new AxisAlignedRectangle();
            mCollisionShape.AttachTo(this, false);
            // Dividing by 2.75 makes only the central part of the drawn barrier collide.
            mCollisionShape.ScaleX = mSprite.ScaleX/2.75f;
            mCollisionShape.ScaleY = mSprite.ScaleY;
            mCollisionShape.Visible = false;
        }

        public AxisAlignedRectangle CollisionShape {
            get { return mCollisionShape; }
        }

        public float MinVelocity {
            get { return mMinVelocity; }
            set { mMinVelocity = value; }
        }

        public float MaxVelocity {
            get { return mMaxVelocity; }
            set { mMaxVelocity = value; }
        }

        public void AddToManagers() {
            mSparkleProxy = new PointToPointProxy(ParticleManager.Instance.GetEffect("BarrierSparkles")) {
                Start = new Vector3(X, Y, Z),
                End = new Vector3(X, Y, Z),
                OriginalEffectSize = 800
            };

            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mSprite);

            // The layer list must hold at least two layers by this point.
            SpriteManager.AddToLayer(mSprite, mLayers[1]);
            mSprite.AttachTo(this, false);
        }

        public void Destroy() {
            SpriteManager.RemoveSprite(mSprite);

            SpriteManager.RemovePositionedObject(this);

        }
        
        public void Activity() {
            // The sparkle line is re-anchored at the barrier's current X each frame, so the effect
            // follows it.
            mSparkleProxy.Start = new Vector3(X, -200, Z);
            mSparkleProxy.End = new Vector3(X, 200, Z);

            mSparkleProxy.Trigger(TimeManager.LastSecondDifference);

            // At most one planet is hit per frame, because player 1 is tested only when player 0
            // was missed.
            if (mCollisionShape.CollideAgainst(PlayerManager.Instance.Players[0].HomePlanet.CollisionShape)) {
                PlayerManager.Instance.Players[0].HomePlanet.HealthBar.Update(-10000);
            }
            else if (mCollisionShape.CollideAgainst(PlayerManager.Instance.Players[1].HomePlanet.CollisionShape)) {
                PlayerManager.Instance.Players[1].HomePlanet.HealthBar.Update(-10000);
            }

        }

        /// <summary>
        /// With the default limits, a speed of 0.7 plus a delta of 0.1 gives 0.8, which is cut back
        /// to 0.75.
        /// </summary>
        public void UpdateVelocity(float delta) {
            XVelocity += delta;
            if (XVelocity > mMaxVelocity)
                XVelocity = mMaxVelocity;
            else if (XVelocity < mMinVelocity)
                XVelocity = mMinVelocity;
        }

    }
}
