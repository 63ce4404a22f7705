/*
 * Keeps one shared set of missile pools, one per missile type, and Init fills each with 100
 * prebuilt missiles. requestMissile takes a free missile from the pool that matches the type and
 * aims it from origin to target. recycleMissile clears the missile's aim, marks it unused in the
 * same pool and removes it from the managers. Init must run before any request, and cleanUp
 * empties every pool.
 */
using ZenriTec.Objects.Base;

using FlatRedBall;

using Microsoft.Xna.Framework;

namespace ZenriTec.Objects.Game.Missiles
{
	public sealed class MissileFactory
	{
        private static readonly MissileFactory mInstance = new MissileFactory();
		public static MissileFactory Instance
		{
			get { return mInstance; }
		}
		const int mMissilePoolSize = 100;
		private readonly PoolList<MiniRocket> mMiniRocketPool = new PoolList<MiniRocket>();
		private readonly PoolList<EmTorpedo> mTorpedoPool = new PoolList<EmTorpedo>();
        private readonly PoolList<QuantumBomb> mQBombPool = new PoolList<QuantumBomb>();
        private readonly PoolList<InterceptorMissile> mIMissilePool = new PoolList<InterceptorMissile>();
		private string mCmName;

		private MissileFactory() {}

		public void Init(string cmName)
		{
			mCmName = cmName;

			// Clearing first makes a repeated Init replace the pools rather than grow them by
			// another 100 of each type.
			mMiniRocketPool.Clear();
			mTorpedoPool.Clear();
            mQBombPool.Clear();
            mIMissilePool.Clear();

			for (int i = 0; i < mMissilePoolSize; ++i)
			{
                mMiniRocketPool.AddToPool(new MiniRocket(null, null, mCmName));
				mTorpedoPool.AddToPool(new EmTorpedo(null, null, mCmName));
                mQBombPool.AddToPool(new QuantumBomb(null, null, mCmName));
                mIMissilePool.AddToPool(new InterceptorMissile(null, null, mCmName));
			}
		}

		public Missile requestMissile(MissileType type, Homeworld origin, Homeworld target)
		{
			Missile m = null;

			// A type with no case, or a pool that yields null, leaves m null; nothing is set and
			// the caller gets null back.
			switch (type)
			{
				case MissileType.MiniRocket:
					{
						m = mMiniRocketPool.GetNextAvailable();
						break;
					}
				case MissileType.EMTorpedo:
					{
						m = mTorpedoPool.GetNextAvailable();
						break;
					}
                case MissileType.QuantumBomb:
					{
						m = mQBombPool.GetNextAvailable();
						break;
					}
                case MissileType.Interceptor:
					{
						m = mIMissilePool.GetNextAvailable();
						break;
					}
			}

			if (m != null)
			{
				// Interceptors get a fresh lifetime on each launch: at CurrentTime 10 with
				// TimeToLive 4, TimeToDie becomes 14. Any fleet target left from an earlier use is
				// also cleared.
				if (m.Type == MissileType.Interceptor)
				{
					InterceptorMissile iM = (InterceptorMissile)m;
					iM.FleetTarget = null;
					iM.TimeToDie = TimeManager.CurrentTime + iM.TimeToLive;
				}
				m.Origin = origin;
				m.Target = target;
				m.UpdateDirection();
			}

			return m;
		}

		public void recycleMissile(Missile m)
		{
			m.Origin = null;
			m.Target = null;
            // The cast must match the pool the missile came from. A type with no case is still
            // removed from the managers but is returned to no pool.
            switch (m.Type)
            {
                case MissileType.MiniRocket:
                    {
                        mMiniRocketPool.MakeUnused((MiniRocket)m);
                        break;
                    }
                case MissileType.EMTorpedo:
                    {
                        mTorpedoPool.MakeUnused((EmTorpedo)m);
                        break;
                    }
                case MissileType.QuantumBomb:
					{
						mQBombPool.MakeUnused((QuantumBomb)m);
						break;
					}
                case MissileType.Interceptor:
					{
						mIMissilePool.MakeUnused((InterceptorMissile)m);
						break;
					}
            }
			m.RemoveFromManagers();
		}

		public void cleanUp()
		{
			mMiniRocketPool.Clear();
			mTorpedoPool.Clear();
			mQBombPool.Clear();
            mIMissilePool.Clear();
		}
	}
}
