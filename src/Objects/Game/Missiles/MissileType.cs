/*
 * Four missile kinds, implicitly numbered 0 to 3 in order.
 */
namespace ZenriTec.Objects.Game.Missiles
{
    public enum MissileType
    {
        MiniRocket,
        EMTorpedo,  
        QuantumBomb,
        Interceptor
    }
}
