/*
 * A texture button. It first switches the game into the transition state, then asks the transition
 * screen to switch to its reset state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class ResetButton : TextureButton
    {
        public ResetButton(Vector2 position)
            : base("reset", position)
        {
        }

        public override void Activate()
        {
            DordeRaGame.ChangeState(GameState.Transition);
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.Reset);
        }
    }
}
