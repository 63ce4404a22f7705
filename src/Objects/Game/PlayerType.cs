namespace ZenriTec.Objects.Game
{
    /// <summary>
    /// Each object which is part of the game has a playertype,
    /// like planets, ships, shields, missiles, etc.
    /// </summary>
    public enum PlayerType { Human, AI }
}
