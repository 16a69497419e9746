/*
 * Text button that, when activated, sets the transitioner's next level number equal to its current
 * one and puts the transition screen into its fade-out state.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class LossResetButton : TextButton
    {
        public LossResetButton(string text, Vector2 position) : base(text, position, "HUD\\MenuFont") { }

        public override void Activate()
        {
            DordeRaGame.Transitioner.NextLevelNumber = DordeRaGame.Transitioner.LevelNumber;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.FadeOut);
        }
    }
}
