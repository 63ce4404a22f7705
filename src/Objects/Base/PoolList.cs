using System.Collections.Generic;

namespace ZenriTec.Objects.Base
{
    /// <summary>
    /// Objects built ahead of play and handed out by their Used flag, so nothing is allocated
    /// while a match runs.
    /// </summary>
    public class PoolList<T> where T : class, IPoolable
    {
        readonly List<T> mPoolables = new List<T>();
        int mNext;

        public List<T> Poolables
        {
            get { return mPoolables; }
        }

        public void AddToPool(T poolable)
        {
            poolable.Index = mPoolables.Count;
            poolable.Used = false;
            mPoolables.Add(poolable);
        }

        /// <summary>
        /// Marks and returns the first unused object after the one handed out last, wrapping round
        /// to the start, or null when all are in use.
        /// </summary>
        public T GetNextAvailable()
        {
            for (int i = 0; i < mPoolables.Count; i++)
            {
                T poolable = mPoolables[(mNext + i) % mPoolables.Count];
                if (!poolable.Used)
                {
                    poolable.Used = true;
                    mNext = poolable.Index + 1;
                    return poolable;
                }
            }
            return null;
        }

        public void MakeUnused(T poolable)
        {
            poolable.Used = false;
        }

        public void Clear()
        {
            mPoolables.Clear();
        }
    }
}
