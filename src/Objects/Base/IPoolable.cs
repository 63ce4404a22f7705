/*
 * Contract for pooled objects: a slot index and an in-use flag.
 */
using System;

namespace ZenriTec.Objects.Base
{
    public interface IPoolable
    {
        int Index { get; set; }

        bool Used { get; set; }
    }
}
