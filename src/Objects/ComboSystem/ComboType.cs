/*
 * Combo contexts, and eight D-pad directions plus None, numbered 0 to 8.
 */
namespace ZenriTec.Objects.ComboSystem
{
    public enum ComboType
    {
        //primarily attack or defence
        Attack, Neutral, Defense, 
        //in menu screens
        Menu,
        Pet
    }

    public enum DPadDirection
    {
        None = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        Left = 4,
        UpRight = 5,
        UpLeft = 6,
        DownRight = 7,
        DownLeft = 8,
    }
}
