/*
 * A menu-font text button. It marks the quit source as a loss, then asks the transition screen to
 * quit to the menu, so the source is set before the state change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class LossToMenuButton : TextButton
    {
        public LossToMenuButton(string text, Vector2 position)
            : base(text, position, "HUD\\MenuFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Loss;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.QuitToMenu);
        }
    }
}
