/*
 * Keeps the one list of fleets in flight, and once per Update moves each fleet and resolves what
 * it runs into: the screen's barrier or pulsar wave, enemy interceptors, or its target homeworld
 * or satellite. A fleet whose flight ends is exploded or made to battle, then returned to
 * FleetFactory and queued in mToRemove. RemoveFleet runs for that queue only after the loop, since
 * the list can't change while it is being enumerated. Unpausing shifts shield timers by the paused
 * span, and cleanUp recycles every fleet and resets the kill counter.
 */
using System;
using System.Collections.Generic;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game.Missiles;
using FlatRedBall;
using Microsoft.Xna.Framework;
using ZenriTec.Sounds;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Awardments;

namespace ZenriTec.Objects.Game.Fleets {
    public sealed class FleetManager : ISubSystem, IPausable {
        #region Singleton

        private static readonly FleetManager mInstance = new FleetManager();

        private FleetManager() {
        }

        public static FleetManager Instance {
            get { return mInstance; }
        }

        #endregion


        #region Fields/Properties

        /// <summary>
        /// Counts AI fleets that interceptors have destroyed. Reaching exactly 10 unlocks an
        /// awardment, and cleanUp resets the count.
        /// </summary>
        private int mTotalEnemyFleetsDestroyed;
        private List<Fleet> mActiveFleets = new List<Fleet>(16);
        private readonly List<Fleet> mToRemove = new List<Fleet>(16);

        public List<Fleet> ActiveFleets {
            get { return mActiveFleets; }
            set { mActiveFleets = value; }
        }

        public bool isPaused { get; set; }
        #endregion


        public void Init(string cmName) {
        }

        /// <summary>
        /// The fleet is registered with the managers before it joins the list that Update walks.
        /// </summary>
        public void AddFleet(Fleet fleet) {
            SoundManager.Instance.PlaySoundFx("launch", true);
            fleet.AddToManagers();
            mActiveFleets.Add(fleet);
        }

        /// <summary>
        /// Enemy interceptors chasing this fleet lose their fleet target so they never chase a
        /// recycled fleet.
        /// </summary>
        public void RemoveFleet(Fleet fleet) {
            foreach (Missile msl in MissileManager.Instance.ActiveMissiles) {
                if (msl is InterceptorMissile && msl.Origin.Owner != fleet.Owner && (msl as InterceptorMissile).FleetTarget == fleet) {
                    (msl as InterceptorMissile).FleetTarget = null;
                }
            }
           
            mActiveFleets.Remove(fleet);
        }

        public List<Fleet> GetFleets(Player owner) {
            List<Fleet> ret = new List<Fleet>(8);
            foreach (Fleet f in mActiveFleets) {
                if (f.Owner == owner) {
                    ret.Add(f);
                }
            }

            return ret;
        }

        public void Update() {
            mToRemove.Clear();
            foreach (Fleet f in mActiveFleets) {
                // Null or empty fleets get no activity and no collision checks.
                if (f == null || f.ShipCount <= 0) {
                    continue;
                }
                f.Activity();
                Barrier barrier = null;
                PulsarWave wave = null;

                GameScreen gs = ScreenManager.CurrentScreen as GameScreen; 
                if (gs != null) {
                    barrier = gs.Barrier;
                }
                // A barrier hit takes priority over every later check and ends this fleet's
                // iteration.
                if (barrier != null && f.CollisionShape.CollideAgainst(barrier.CollisionShape)) {
                    f.Explode();
                    FleetFactory.Instance.RecycleFleet(f);
                    mToRemove.Add(f);
                    continue;
                }

                if (gs != null) {
                    wave = gs.PulsarWave;
                }

                if (wave != null && f.CollisionShape.CollideAgainst(wave.CollisionShape)) {
                    // Only a player 0 fleet raises HitByPulsarWave. gs is non-null here because
                    // wave can only be set through it.
                    if(f.Owner == PlayerManager.Instance.Players[0])
                        gs.HitByPulsarWave = true;
                    f.Explode();
                    FleetFactory.Instance.RecycleFleet(f);
                    mToRemove.Add(f);
                    continue;
                }

                foreach (Missile msl in MissileManager.Instance.ActiveMissiles) {
                    // A fleet can only be hit by interceptors from another owner.
                    if (msl.Origin.Owner == f.Owner ||
                        msl.Type != MissileType.Interceptor) {
                        continue;
                    }

                    // Every branch below breaks right after the missile is removed. So at most one
                    // interceptor hits a fleet per frame, and the changed missile collection is
                    // never enumerated further.
                    if (f.CollisionShape.CollideAgainst(msl.CollisionShape)) {
                        msl.Explode();
                        MissileFactory.Instance.recycleMissile(msl);
                        MissileManager.Instance.removeMissile(msl);

                        // An active shield uses up the missile but costs no ships.
                        if (f.ShieldActive) {
                            break;
                        }
                        // For example, 5 ships hit for a FleetDamage of 3 leaves 2 and the fleet
                        // flies on. A second such hit gives -1 and destroys it.
                        f.ShipCount -=  (msl as InterceptorMissile).FleetDamage;
                        if (f.ShipCount > 0) {
                            break;
                        }

                        // Short-circuiting means the counter only increments for destroyed fleets
                        // of an AI-controlled player 1.
                        if (f.Owner == PlayerManager.Instance.Players[1] &&
                            PlayerManager.Instance.Players[1].Type == PlayerType.AI &&
                            ++mTotalEnemyFleetsDestroyed == 10) {
                            gs = ScreenManager.CurrentScreen as GameScreen;
                            if (gs != null) {
                                AwardmentManager.Instance.Unlock(AwardmentId.UMadBro, true, gs.Layers[gs.Layers.Count - 1]);
                            }
                        }

                        f.Explode();
                        FleetFactory.Instance.RecycleFleet(f);
                        mToRemove.Add(f);                       
                        break;
                    }
                }

                // Check for collision against homeworlds and satellites
                if (f.ShipCount > 0 && f.HwDest != null) {
                    // Fleets destroyed above have no ships left and never arrive. When HwDest is
                    // set, SatDest is never tested, even if the homeworld isn't reached yet.
                    if (f.CollisionShape.CollideAgainst(f.HwDest.CollisionShape)) {
                        f.HwDest.Battle(f);
                        FleetFactory.Instance.RecycleFleet(f);
                        mToRemove.Add(f);
                    }
                }
                else if (f.ShipCount > 0 && f.SatDest != null) {
                    if (f.CollisionShape.CollideAgainst(f.SatDest.CollisionShape)) {
                        f.SatDest.Battle(f);
                        FleetFactory.Instance.RecycleFleet(f);
                        mToRemove.Add(f);
                    }
                }
            }

            // Removal also clears any enemy interceptor's FleetTarget that points at these fleets.
            foreach (Fleet f in mToRemove) {
                RemoveFleet(f);
            }

        }

        public void cleanUp() {
            foreach (Fleet f in mActiveFleets) {
                FleetFactory.Instance.RecycleFleet(f);
            }
            mActiveFleets.Clear();
            mTotalEnemyFleetsDestroyed = 0;
        }

        #region IPausable Implementation

        public void Pause() {
            isPaused = true;
        }

        public void UnPause(double diff) {
            isPaused = false;
            // The paused duration is added to each fleet's ShieldDisableTime, so time spent paused
            // doesn't count toward it.
            foreach (Fleet f in mActiveFleets) {
                f.ShieldDisableTime += diff;
            }
        }

        /// <summary>
        /// This affects only that player's fleets already in flight.
        /// </summary>
        public void EnableShields(Player player) {
            foreach (Fleet f in mActiveFleets) {
                if (f.Owner == player)
                    f.enableShield();
            }
        }

        public void DisableShields(Player player) {
            foreach (Fleet f in mActiveFleets) {
                if (f.Owner == player)
                    f.disableShield();
            }
        }
        #endregion
    }
}
