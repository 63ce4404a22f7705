/*
 * Tracks every missile in flight through one shared instance, and on each Update call decides what
 * each live missile hits. Interceptors expire on a timer. Other missiles may strike their target's
 * planet or shield, a screen barrier, a pulsar wave, or a missile aimed at a different target.
 * Every hit ends the same way: Explode, recycling through MissileFactory, then marking for
 * removal. Removal waits until the scan is done because the list is being enumerated. Pausing
 * shifts interceptor deadlines so that paused time does not count against them.
 */
using System;
using System.Collections.Generic;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Rumble;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace ZenriTec.Objects.Game.Missiles
{
    public sealed class MissileManager : ISubSystem, IPausable
    {
        /// <summary>
        /// Created eagerly once; the private constructor keeps it the only instance.
        /// </summary>
        private static readonly MissileManager mInstance = new MissileManager();
        public static MissileManager Instance { get { return mInstance; } }

        /// <summary>
        /// Missiles currently in flight. addMissile appends to it, Update and removeMissile take
        /// missiles out, and cleanUp empties it. ActiveMissiles exposes this same list.
        /// </summary>
        private readonly List<Missile> mActiveMissiles = new List<Missile>(32);
        /// <summary>
        /// Scratch list refilled on each Update with missiles that ended this frame. The
        /// missile-versus-missile check also uses it to skip partners already destroyed earlier in
        /// the same pass.
        /// </summary>
        private readonly List<Missile> mToRemove = new List<Missile>(32); 

        private MissileManager()
        {
        }

        /// <summary>
        /// Plays the launch sound, puts the missile into the engine's managers, then starts
        /// tracking it so the next Update processes it.
        /// </summary>
        public void addMissile(Missile missile)
        {
            SoundManager.Instance.PlaySoundFx("launch", true);

            missile.AddToManagers();
            mActiveMissiles.Add(missile);
        }

        /// <summary>
        /// Stops tracking without exploding or recycling; List.Remove does nothing if the missile
        /// is absent. It must not be called from inside Update's loop, since changing a list while
        /// it is enumerated throws.
        /// </summary>
        public void removeMissile(Missile missile)
        {
            mActiveMissiles.Remove(missile);
        }

        public void Init(string cmName)
        {
        }

        /// <summary>
        /// Counts tracked missiles of the given type aimed at the given planet by a linear scan; it
        /// returns 0 when none match.
        /// </summary>
        public int GetIncoming(MissileType missileType, Homeworld target)
        {
            int incoming = 0;
            foreach (Missile missile in mActiveMissiles)
            {
                if (missile.Type == missileType && missile.Target == target)
                {
                    incoming++;
                }
            }

            return incoming;
        }

        /// <summary>
        /// Branch order decides what a missile can hit. Interceptors only time out. Other types
        /// first test their target; then non-torpedoes test the barrier, the pulsar wave and other
        /// missiles in that order, while torpedoes test only the pulsar wave.
        /// </summary>
        public void Update()
        {
            
            mToRemove.Clear();
            foreach (Missile missile in mActiveMissiles)
            {
                // Missiles with no health left are skipped entirely, with no activity and no
                // collision checks.
                if (missile != null && missile.Health > 0)
                {
                    missile.Activity();
                    
                    if (missile.Type == MissileType.Interceptor)
                    {
                        // Interceptors carry an absolute expiry time; once the game clock reaches
                        // it they explode and are recycled.
                        if (missile.TimeToDie <= TimeManager.CurrentTime)
                        {
                            missile.Explode();
                            MissileFactory.Instance.recycleMissile(missile);
                             mToRemove.Add(missile);
                        }
                    }
                   
                  
                    else if (missile.CollisionShape.CollideAgainst(missile.Target.CollisionShape))
                    {
                        // A kinetic shield absorbs the hit instead of the planet. Any other shield
                        // type, or no active shield, lets the damage reach the planet's health
                        // bar.
                        if (missile.Target.ShieldActive && missile.Target.ActiveShieldType == ShieldType.Kinetic)
                        {
                            missile.Target.Owner.AddRumbleFx(RumbleFxType.SmallShieldHit);
                            missile.Target.ShieldEnergy -= missile.HealthDamage;
                            missile.Target.ShieldBar.Update(-missile.HealthDamage);

                            // Example: shield energy 15 and damage 20 leave -5, so the shield
                            // drops. An EM torpedo drops the shield even when energy remains.
                            if (missile.Target.ShieldEnergy <= 0 || missile.Type == MissileType.EMTorpedo)
                                missile.Target.disableShield();
                        }
                        else 
                        {
                            missile.Target.Owner.AddRumbleFx(RumbleFxType.SmallPlanetHit);
                            missile.Target.HealthBar.Update(-missile.HealthDamage);
                            
                            // Shows the damage as negative red text placed 1.5 above the planet
                            // and offset 0.1 in Z.
                            FXManager.Instance.AddFlyText((-missile.HealthDamage).ToString(),
                                new Vector3(
                                    missile.Target.Position.X,
                                    missile.Target.Position.Y + 1.5f,
                                    missile.Target.Position.Z + 0.1f),
                                new Vector3(255, 0, 0),
                                1.0f, -0.3f, 0.85f);
                        }
                        
                        // Explosion, recycling and removal marking happen whether the shield or
                        // the planet took the hit.
                        missile.Explode();
                        MissileFactory.Instance.recycleMissile(missile);
                        mToRemove.Add(missile);
                    }
                  
                    else if (missile.Type != MissileType.EMTorpedo)
                    {
                        // If the screen has a barrier, check for hit
                        Barrier barrier = null;

                        // The barrier check applies only when the current screen is a GameScreen
                        // that has a barrier; otherwise it is skipped.
                        GameScreen gameScreen = ScreenManager.CurrentScreen as GameScreen;
                        if (gameScreen != null)
                        {
                            barrier = gameScreen.Barrier;
                        }

                        if (barrier != null && missile.CollisionShape.CollideAgainst(barrier.CollisionShape))
                        {
                            missile.Explode();
                            // A hit nudges the barrier's velocity by 0.1: negative when the
                            // missile was aimed at the first player's home planet, positive
                            // otherwise.
                            barrier.UpdateVelocity(missile.Target == PlayerManager.Instance.Players[0].HomePlanet ? -0.1f : 0.1f);
                            MissileFactory.Instance.recycleMissile(missile);
                            mToRemove.Add(missile);
                        }
                        else
                        {
                            // If the screen has a pulsar wave, check for hit
                            PulsarWave pulsarWave = null;

                            gameScreen = ScreenManager.CurrentScreen as GameScreen;
                            if (gameScreen != null)
                            {
                                pulsarWave = gameScreen.PulsarWave;
                            }

                            if (pulsarWave != null && missile.CollisionShape.CollideAgainst(pulsarWave.CollisionShape))
                            {
                                // Only missiles launched from the first player's home planet set
                                // the screen's HitByPulsarWave flag; the missile is destroyed
                                // either way.
                                if (missile.Origin == PlayerManager.Instance.Players[0].HomePlanet)
                                {
                                    gameScreen.HitByPulsarWave = true;
                                }

                                missile.Explode();
                                MissileFactory.Instance.recycleMissile(missile);
                                mToRemove.Add(missile);
                            }
                            else
                            {
                                // Missiles with the same target never collide with each other.
                                // Only missiles aimed at different targets trade damage, and only
                                // while both are alive and neither was removed earlier this frame.
                                foreach (Missile otherMissile in mActiveMissiles)
                                {
                                    // Torpedoes and interceptors are never partners here.
                                    // Rechecking missile.Health inside the loop stops a missile
                                    // destroyed by an earlier partner from hitting more.
                                    if (otherMissile != missile
                                     && otherMissile.Target != missile.Target
                                     && otherMissile.Type != MissileType.EMTorpedo
                                     && otherMissile.Type != MissileType.Interceptor
                                     && missile.Health > 0
                                     && otherMissile.Health > 0
                                     && !mToRemove.Contains(otherMissile)
                                     && missile.CollisionShape.CollideAgainst(otherMissile.CollisionShape))
                                    {
                                        // Both sides take the other's damage at once. Example:
                                        // health 30 with damage 10 against health 10 with damage
                                        // 20 leaves 10 and 0, so only the partner explodes.
                                        missile.Health -= otherMissile.HealthDamage;
                                        otherMissile.Health -= missile.HealthDamage;
                                        
                                        // Update quantum bomb health bars
                                        if (missile.Type == MissileType.QuantumBomb)
                                        {
                                            ( (QuantumBomb)missile ).HealthBar.Update(-otherMissile.HealthDamage);
                                        }
                                        
                                        if (missile.Health <= 0)
                                        {
                                            missile.Explode();
                                            MissileFactory.Instance.recycleMissile(missile);
                                            mToRemove.Add(missile);
                                        }
                                        
                                        if (otherMissile.Type == MissileType.QuantumBomb)
                                        {
                                            ( (QuantumBomb) otherMissile ).HealthBar.Update(-missile.HealthDamage);
                                        }
                                        
                                        if (otherMissile.Health <= 0)
                                        {
                                            otherMissile.Explode();
                                            MissileFactory.Instance.recycleMissile(otherMissile);
                                            mToRemove.Add(otherMissile);
                                        }
                                    } // End missile collision check
                                } // End otherMissile loop
                            } // End else checkForPulsarWave
                        } // End else if checkForBarrier
                    }// End else -> else if type != EMTorpedo
                    // Check for torpedoes and pulsar wave
                    else if (missile.Type == MissileType.EMTorpedo)
                    {
                        // Torpedoes skip barrier and missile collisions, so a pulsar wave is the
                        // only obstacle they can meet before their target.
                        PulsarWave pulsarWave = null;

                        GameScreen gameScreen = ScreenManager.CurrentScreen as GameScreen;
                        if (gameScreen != null)
                        {
                            pulsarWave = gameScreen.PulsarWave;
                        }
                        
                        if (pulsarWave != null && missile.CollisionShape.CollideAgainst(pulsarWave.CollisionShape))
                        {
                            if (missile.Origin == PlayerManager.Instance.Players[0].HomePlanet)
                            {
                                gameScreen.HitByPulsarWave = true;
                            }
                            missile.Explode();
                            MissileFactory.Instance.recycleMissile(missile);
                            mToRemove.Add(missile);
                        }
                    }
                } // End if missile is not null or dead

            } // End missile loop
            
            // Remove all missiles marked for removal
            foreach (Missile missile in mToRemove)
            {
                // Missiles recycled during the scan stop being updated from the next frame on.
                mActiveMissiles.Remove(missile);
            }
        }

        /// <summary>
        /// Recycles every tracked missile without exploding it, then forgets them all; the removal
        /// list is left as it is.
        /// </summary>
        public void cleanUp()
        {
            foreach (Missile missile in mActiveMissiles)
            {
                MissileFactory.Instance.recycleMissile(missile);
            }

            mActiveMissiles.Clear();
        }

        /// <summary>
        /// Set by Pause and cleared by UnPause.
        /// </summary>
        public bool isPaused { get; set; }
        public void Pause()
        {
            isPaused = true;
        }
        /// <summary>
        /// diff is the paused duration in the same units as TimeManager.CurrentTime. Example: an
        /// interceptor due at 12.0 that was paused for 3.0 now expires at 15.0.
        /// </summary>
        public void UnPause(double diff)
        {
            isPaused = false;
            foreach (var missile in mActiveMissiles)
            {
                if (missile.Type == MissileType.Interceptor)
                {
                    missile.TimeToDie += diff;
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see, and can change, the manager's
        /// own state.
        /// </summary>
        public List<Missile> ActiveMissiles { get { return mActiveMissiles; } }
    }
}
