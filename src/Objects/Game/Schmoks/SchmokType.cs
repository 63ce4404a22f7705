/*
 * Two schmok kinds, Energy and Tech, numbered 0 and 1.
 */
namespace ZenriTec.Objects.Game.Schmoks
{
    public enum SchmokType { Energy, Tech }
}
