using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// A menu-font text button. It marks the quit source as a win, then asks the transition screen
    /// to quit to the menu, so the source is set before the state change.
    /// </summary>
    class WinToMenuButton : TextButton
    {
        public WinToMenuButton(string text, Vector2 position)
            : base(text, position, "HUD\\MenuFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Win;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.QuitToMenu);
        }
    }
}
