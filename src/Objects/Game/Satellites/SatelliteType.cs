/*
 * Three satellite kinds, implicitly numbered 0 to 2 in order.
 */
namespace ZenriTec.Objects.Game.Satellites
{
    public enum SatelliteType { Ship, Energy, Heal }
}
