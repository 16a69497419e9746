/*
 * The screens and phases the game can be in. None comes first, so it is the enum's default value.
 */
namespace DordeRa
{
    /// <summary>
    /// The possible game states
    /// </summary>
    public enum GameState
    {
        None,
        SplashScreen,
        StartScreen,
        Menu,
        LevelMenu,
        Play,
        Transition,
        Quit,
        Return,
        Credits,
        Options,
        HowTo,
        Ended
    }
}
