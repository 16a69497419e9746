using Microsoft.Xna.Framework;

namespace DordeRa
{
    /// <summary>
    /// Answers yes to the quit confirmation: fades out to what TmpLevelNumber holds, -2 for the
    /// main menu or -3 to end the game.
    /// </summary>
    class YesButton : TextButton
    {
        public YesButton(string text, Vector2 position)
            : base(text, position, "HUD\\LargeFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.NextLevelNumber = DordeRaGame.Transitioner.TmpLevelNumber;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.FadeOut);
        }
    }
}
