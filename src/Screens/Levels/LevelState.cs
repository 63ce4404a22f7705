/*
 * Level stages with explicit values 0 to 6; PreHint is the default.
 */
namespace ZenriTec.Screens.Levels
{
    public enum LevelState
    {
        PreHint = 0,
        Intro = 1,
        Running = 2,
        Outro = 3,
        Exit = 4,
        LoadingAnimation = 5,
        FinalAward = 6
    }
}
