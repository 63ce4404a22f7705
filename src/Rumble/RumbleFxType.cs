/*
 * Three rumble effects, implicitly numbered 0 to 2 in order.
 */
namespace ZenriTec.Rumble
{
    public enum RumbleFxType
    {
        ShieldUp, SmallShieldHit, SmallPlanetHit
    }
}
