/*
 * A text button in the HUD menu font that, when activated, records a quit whose source is Win and
 * that does not go to the menu, then moves the transition screen into its quit overlay state.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    internal class WinQuitGameButton : TextButton
    {
        public WinQuitGameButton(string text, Vector2 position)
            : base(text, position, "HUD\\MenuFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitToMenu = false;
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Win;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.QuitOverlay);
        }
    }
}
