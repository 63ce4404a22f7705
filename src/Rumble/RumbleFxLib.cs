/*
 * Static singleton that maps each RumbleFxType to one preset rumble effect, built once by the
 * private constructor.
 */
using System.Collections.Generic;

namespace ZenriTec.Rumble {
    public sealed class RumbleFxLib {
        private readonly Dictionary<RumbleFxType, RumbleFx> mFx = new Dictionary<RumbleFxType, RumbleFx>();

        public static RumbleFxLib Instance {
            get {
                return mInstance;
            }
        }

        RumbleFxLib() {
            mFx.Add(RumbleFxType.ShieldUp, new RumbleFx(RumbleFxType.ShieldUp, 0.1f, 0.4f, 0.3d));
            mFx.Add(RumbleFxType.SmallShieldHit, new RumbleFx(RumbleFxType.SmallShieldHit, 0.2f, 0.2f, 0.2d));
            mFx.Add(RumbleFxType.SmallPlanetHit, new RumbleFx(RumbleFxType.SmallPlanetHit, 0.3f, 0.4f, 0.4d));
        }

        /// <summary>
        /// Returns the registered effect, or null for any type not added in the constructor, so
        /// callers must check for null.
        /// </summary>
        public RumbleFx GetFX(RumbleFxType type) {
            if (mFx.ContainsKey(type))
                return mFx[type];
            return null;
        }

        private static readonly RumbleFxLib mInstance = new RumbleFxLib();
    }
}
