/*
 * Keeps one shared pool of Fleet objects so fleets are reused rather than created during play.
 * Init must run first to fill the pool. RequestFleet then configures a free fleet for one trip,
 * and RecycleFleet clears it and returns it to the pool.
 */
using FlatRedBall.Graphics.Animation;
using FlatRedBall;
using ZenriTec.Objects.Base;

using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.Satellites;

namespace ZenriTec.Objects.Game.Fleets
    {
        public sealed class FleetFactory
        {
            /// <summary>
            /// Init pre-creates exactly this many fleets.
            /// </summary>
            private const int mFleetPoolSize = 100;
            private readonly PoolList<Fleet> mFleetPool = new PoolList<Fleet>();
            private string mCmName;

            private static readonly FleetFactory mInstance = new FleetFactory();

            private FleetFactory() { }

            public static FleetFactory Instance
            {
                get { return mInstance; }
            }

            /// <summary>
            /// The pool is cleared before it is refilled, so calling Init again resets it to 100
            /// fleets instead of adding more. The placeholder fleets have null endpoints and zero
            /// ships.
            /// </summary>
            public void Init(string cmName)
            {
                mCmName = cmName;
                mFleetPool.Clear();

                for (int i = 0; i < mFleetPoolSize; i++)
                    mFleetPool.AddToPool(new Fleet(null, null, null, null, null, 0, mCmName));
            }

            /// <summary>
            /// Either hwSource or satSource must be non-null, because the owner is read from
            /// satSource whenever hwSource is null.
            /// </summary>
            public Fleet RequestFleet(Homeworld hwSource, Satellite satSource, Homeworld hwDest, Satellite satDest, int shipCount, float speed)
            {
                Fleet f = mFleetPool.GetNextAvailable();

                f.HwSource = hwSource;
                f.HwDest = hwDest;
                f.SatSource = satSource;
                f.SatDest = satDest;
                f.ShipCount = shipCount;
                f.Speed = speed;
                f.Owner = hwSource != null ? hwSource.Owner : satSource.Owner;

                // deactivate shield
                f.ShieldActive = false;
                f.Shield.Visible = false;
                f.ShieldDisableTime = 0;

                // Called last, after the endpoints and speed are assigned.
                f.UpdateDirection();

                return f;
            }

            /// <summary>
            /// Endpoints are cleared before the fleet is marked unused. The fleet is then taken out
            /// of the managers so it is no longer shown or updated.
            /// </summary>
            public void RecycleFleet(Fleet f)
            {
                f.HwSource = null;
                f.HwDest = null;
                f.SatSource = null;
                f.SatDest = null;

                f.ShipCount = 0;

                mFleetPool.MakeUnused(f);

                f.RemoveFromManagers();
            }

            /// <summary>
            /// Empties the pool. Init has to run again before RequestFleet is used.
            /// </summary>
            public void cleanUp()
            {
                mFleetPool.Clear();
            }
        }
    }
