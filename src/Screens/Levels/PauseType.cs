namespace ZenriTec.Screens.Levels
{
    /// <summary>
    /// Records why a level is paused.
    /// </summary>
    public enum PauseType
    {
        //neutral decision
        Neutral = 0,
        PauseBox = 1,
        //pause because moves window is open
        MovesWindow = 2
    }
}
