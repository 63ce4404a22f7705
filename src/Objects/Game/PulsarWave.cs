/*
 * A growing ring appears at a random spot, strips the shield from any home planet it overlaps, and
 * restarts elsewhere once it has grown past a scale of 9. Its collision circle is kept equal to
 * the sprite's X scale. UpdateWaveProperties sets how fast both grow and how fast the sprite
 * fades. MissileManager also tests missiles against this circle. AddToManagers puts it into the
 * engine, and Destroy takes it out.
 */
using System;
using System.Collections.Generic;
using ZenriTec.Objects.Game.FX;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

namespace ZenriTec.Objects.Game
{
    public class PulsarWave : PositionedObject
    {
        private readonly Sprite mSprite;
        /// <summary>
        /// Needs at least two entries, because the sprite goes on the second.
        /// </summary>
        private readonly List<Layer> mLayers;
        private readonly Circle mCollisionShape;

        public PulsarWave(string cmName, List<Layer> layers)
        {
            mLayers = layers;

            mSprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\particles\ring002", cmName),
                Z = -5.0f
            };

            mSprite.ScaleX = 0.1f;
            mSprite.ScaleY = 0.1f;

            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Radius = mSprite.ScaleX;
            mCollisionShape.Visible = false;

            // Starts at X in [-11, 11) and Y in [-8, 8).
            X = (float)FlatRedBallServices.Random.NextDouble() * 22f - 11f;
            Y = (float)FlatRedBallServices.Random.NextDouble() * 16f - 8f;
        }

        public Circle CollisionShape
        {
            get { return mCollisionShape; }
        }

        public void AddToManagers()
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mSprite);
            SpriteManager.AddToLayer(mSprite, mLayers[1]);

            mSprite.AttachTo(this, false);

            FXManager.Instance.AddExplosion(ExplosionType.PulsarWave, Position);
        }

        public void Destroy()
        {
            SpriteManager.RemoveSprite(mSprite);
            SpriteManager.RemovePositionedObject(this);
        }

        public void Activity()
        {
            // Overlap alone does nothing to a planet whose shield is already down.
            if (mCollisionShape.CollideAgainst(PlayerManager.Instance.Players[0].HomePlanet.CollisionShape) 
                 && PlayerManager.Instance.Players[0].HomePlanet.ShieldActive)
            {
                PlayerManager.Instance.Players[0].HomePlanet.disableShield();
            }

            if (mCollisionShape.CollideAgainst(PlayerManager.Instance.Players[1].HomePlanet.CollisionShape) 
                && PlayerManager.Instance.Players[1].HomePlanet.ShieldActive)
            {
                PlayerManager.Instance.Players[1].HomePlanet.disableShield();
            }

            // Past a scale of 9 the wave restarts at scale 0 and full opacity, at a new spot with
            // X in [-10, 10) and Y in [-7.5, 7.5), with a fresh explosion effect there.
            if (mSprite.ScaleX > 9)
            {
                mSprite.ScaleX = mSprite.ScaleY = 0;
                mSprite.Alpha = 1;

                X = (float)FlatRedBallServices.Random.NextDouble() * 20f - 10f;
                Y = (float)FlatRedBallServices.Random.NextDouble() * 15f - 7.5f;

                FXManager.Instance.AddExplosion(ExplosionType.PulsarWave, Position);
            }

            // Resetting the radius from the scale on every call keeps the circle matched to the
            // sprite, including right after the restart above.
            mCollisionShape.Radius = mSprite.ScaleX;
        }

        public void UpdateWaveProperties(float scaleVelocity, float fadeVelocity)
        {
            // Radius and scale grow at the same rate, so the circle keeps matching the visible
            // ring between Activity calls.
            mSprite.ScaleXVelocity = mSprite.ScaleYVelocity = mCollisionShape.RadiusVelocity = scaleVelocity;
            mSprite.AlphaRate = fadeVelocity;
        }
    }
}
