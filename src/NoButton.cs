/*
 * A large-font text button. Activating it asks the transition screen to switch to its return
 * state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class NoButton : TextButton
    {
        public NoButton(string text, Vector2 position)
            : base(text, position, "HUD\\LargeFont")
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.Return);
        }
    }
}
