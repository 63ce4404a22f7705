/*
 * Two renderer modes, Forward and Deferred; Forward is 0, the default.
 */
namespace ZenriTec.SunBurn
{
    public enum SunburnRenderer
    {
        Forward, Deferred
    }
}
