/*
 * Runs short-lived visual effects as a singleton subsystem. Init must come first: it fills two
 * pools, one of explosions and one of fly texts, with 100 objects each. AddExplosion and
 * AddFlyText take a pooled object, position it, register it with the managers and put it on an
 * active list. Update, called every frame, moves the camera while a shake is running and returns
 * finished objects to their pools. Particle explosions skip the pools and go to ParticleManager.
 * cleanUp releases every active object and puts the camera back in place.
 */
using System;
using System.Collections.Generic;
using ZenriTec.Objects.Base;
using ZenriTec.ParticleEngine;
using ZenriTec.Sounds;

namespace ZenriTec.Objects.Game.FX
{
    public enum ExplosionType
    {
        SmallSprite, SmallParticle, SmallParticleBlue,
        Stars, PulsarWave
    }

    public sealed class FXManager : ISubSystem, IPausable
    {
        #region fields and props

        /// <summary>
        /// These sizes are the number of objects created by each Init call.
        /// </summary>
        private const int mExplosionPoolSize = 100;
        private const int mFlyTextPoolSize = 100;

        private string mCmName;

        private readonly List<Explosion> mActiveExplosions = new List<Explosion>(16);
        /// <summary>
        /// Finished items are collected here and removed after the loop, because removing from a
        /// List while a foreach walks it throws InvalidOperationException.
        /// </summary>
        private readonly List<Explosion> mExplosionsToRemove = new List<Explosion>(16);
        private readonly PoolList<Explosion> mExplosionPool = new PoolList<Explosion>();

        private readonly List<FlyText> mActiveFlyTexts = new List<FlyText>(16);
        private readonly List<FlyText> mFlyTextsToRemove = new List<FlyText>(16);
        private readonly PoolList<FlyText> mFlyTextPool = new PoolList<FlyText>();

        /// <summary>
        /// mBaseCamPosition is the camera position when the shake starts; it is restored when the
        /// shake ends, and mEndShakeTime is the absolute time at which that happens.
        /// </summary>
        private bool mCameraShaky;

        private Microsoft.Xna.Framework.Vector3 mBaseCamPosition;
        private double mEndShakeTime;
        
        #endregion

        #region Singleton

        private static readonly FXManager mInstance = new FXManager();

        private FXManager() { }

        public static FXManager Instance { get { return mInstance; } }

        #endregion

        #region ISubSystem Members

        public void Init(string cmName)
        {
            mCmName = cmName;

            // Clearing before refilling keeps a repeated Init from adding to the earlier objects.
            mExplosionPool.Clear();
            mActiveExplosions.Clear();
            mFlyTextPool.Clear();
            mActiveFlyTexts.Clear();

            //Create explosions
            for (int i = 0; i < mExplosionPoolSize; ++i)
            {
                mExplosionPool.AddToPool(new Explosion(mCmName));
            }

            //Create Fly Texts
            for (int i = 0; i < mFlyTextPoolSize; ++i)
            {
                mFlyTextPool.AddToPool(new FlyText(mCmName));
            }
        }
        
        public void Update()
        {
            // The shake runs first, so the camera offset is updated even on frames with no active
            // effects.
            HandleCameraShake();

            //update items
            mExplosionsToRemove.Clear();
            foreach (Explosion explosion in mActiveExplosions)
            {
                // An explosion whose CheckCycle returns true is sent back to the pool and queued
                // for removal from the active list.
                if (explosion.CheckCycle())
                {
                    recycleExplosion(explosion);
                    mExplosionsToRemove.Add(explosion);
                }
            }
            //remove recycled items
            foreach (Explosion explosion in mExplosionsToRemove)
            {
                mActiveExplosions.Remove(explosion);
            }

            //update items
            mFlyTextsToRemove.Clear();
            foreach (FlyText flyText in mActiveFlyTexts)
            {
                // Fly texts are recycled the same way once isDead reports true.
                if (flyText.isDead())
                {
                    recycleFlyText(flyText);
                    mFlyTextsToRemove.Add(flyText);
                }
            }
            //remove recycled items
            foreach (FlyText flyText in mFlyTextsToRemove)
            {
                mActiveFlyTexts.Remove(flyText);
            }
        }

        /// <summary>
        /// Only active objects are taken out of the managers before the pools and lists are
        /// cleared.
        /// </summary>
        public void cleanUp()
        {
            //clean explosions
            foreach (Explosion explosion in mActiveExplosions)
            {
                mExplosionPool.MakeUnused(explosion);
                explosion.RemoveFromManagers();
            }
            mExplosionPool.Clear();
            mActiveExplosions.Clear();

            //clean fly texts
            foreach (FlyText flyText in mActiveFlyTexts)
            {
                mFlyTextPool.MakeUnused(flyText);
                flyText.RemoveFromManagers();
            }
            mFlyTextPool.Clear();
            mActiveFlyTexts.Clear();

            //reset camera shake
            if (mCameraShaky)
            {
                FlatRedBall.SpriteManager.Camera.Position = mBaseCamPosition;
                mCameraShaky = false;
                mEndShakeTime = 0.0d;
            }
        }

        #endregion

        #region Explosions

        public void AddExplosion(ExplosionType type, Microsoft.Xna.Framework.Vector3 position)
        {
            Explosion explosion;

            // Only SmallSprite uses the explosion pool; the other types trigger a named particle
            // effect, and only the two small particle types shake the camera, for 0.3 seconds.
            switch (type)
            {
                case ExplosionType.SmallSprite:
                    explosion = mExplosionPool.GetNextAvailable();
                    explosion.Position = position;
                    explosion.AddToManagers();
                    mActiveExplosions.Add(explosion);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;
                case ExplosionType.SmallParticle:
                    StartCameraShake(0.3);
                    ParticleManager.Instance.TriggerEffect("explosion1", position);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;
                case ExplosionType.SmallParticleBlue:
                    StartCameraShake(0.3);
                    ParticleManager.Instance.TriggerEffect("explosion2", position);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;
                case ExplosionType.Stars:
                    ParticleManager.Instance.TriggerEffect("stars1", position);
                    break;
                case ExplosionType.PulsarWave:
                    ParticleManager.Instance.TriggerEffect("pulsar1", position);
                    SoundManager.Instance.PlaySoundFx("wsh2", true);
                    break;
            }
        }

        private void StartCameraShake(double duration)
        {
            // A request during a running shake is ignored, so the end time is not extended and a
            // shaken position is never stored as the base.
            if (!mCameraShaky)
            {
                mEndShakeTime = FlatRedBall.TimeManager.CurrentTime + duration;
                mBaseCamPosition = FlatRedBall.SpriteManager.Camera.Position;
                mCameraShaky = true;
            }
        }

        private void HandleCameraShake()
        {
            if (mCameraShaky)
            {
                // Each frame the offset is a new random value between -0.1 and 0.1 units from the
                // base, not from the last frame, so the camera does not drift; for example,
                // NextDouble 0.75 gives +0.05.
                FlatRedBall.SpriteManager.Camera.Position.X = mBaseCamPosition.X + ((float)FlatRedBall.FlatRedBallServices.Random.NextDouble() * 0.2f - 0.1f);
                FlatRedBall.SpriteManager.Camera.Position.Y = mBaseCamPosition.Y + ((float)FlatRedBall.FlatRedBallServices.Random.NextDouble() * 0.2f - 0.1f);
                FlatRedBall.SpriteManager.Camera.Position.Z = mBaseCamPosition.Z;

                // The end time is checked after the offset is applied, so the final frame puts the
                // camera back exactly at the base.
                if (FlatRedBall.TimeManager.CurrentTime >= mEndShakeTime)
                {
                    FlatRedBall.SpriteManager.Camera.Position = mBaseCamPosition;
                    mCameraShaky = false;
                    mEndShakeTime = 0.0d;
                }
            }
        }

        //called in explosion class
        public void recycleExplosion(Explosion e)
        {
            // The object is freed in the pool and removed from the managers, but it stays on the
            // active list; Update removes it from there.
            mExplosionPool.MakeUnused(e);
            e.RemoveFromManagers();
        }

        #endregion

        #region Fly Text

        public void AddFlyText(string text, Microsoft.Xna.Framework.Vector3 position, Microsoft.Xna.Framework.Vector3 color, float alpha, float alphaRate, float velocity)
        {
            // The alpha rate, colour and upward velocity are set per use, so a pooled text carries
            // nothing over from its last use.
            FlyText fly = mFlyTextPool.GetNextAvailable();
            fly.Position = position;
            fly.mText.DisplayText = text;
            fly.mText.Alpha = alpha;
            fly.mText.AlphaRate = alphaRate;
            // The vector's X, Y and Z are used as the red, green and blue parts of the colour.
            fly.mText.SetColor(color.X, color.Y, color.Z);
            fly.YVelocity = velocity;
            fly.AddToManagers();
            mActiveFlyTexts.Add(fly);
        }

        //called in fly text class
        public void recycleFlyText(FlyText f)
        {
            mFlyTextPool.MakeUnused(f);
            f.RemoveFromManagers();
        }

        #endregion

        #region IPausable members

        public bool isPaused { get; set; }

        public void Pause()
        {
            isPaused = true;
        }

        public void UnPause(double diff)
        {
            isPaused = false;
        }
        #endregion
    }
}
