/*
 * Shield kinds; None is 0, so it is the default for unset fields.
 */
namespace ZenriTec.Objects.Game.Shields
{
    public enum ShieldType { None, Kinetic, Energy }
}
