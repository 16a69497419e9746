/*
 * A menu-font text button. Activating it asks the transition screen to switch to its fade-out
 * state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class AdvanceButton : TextButton
    {
        public AdvanceButton(string text, Vector2 position)
            : base(text, position, "HUD\\MenuFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.FadeOut);
        }
    }
}
