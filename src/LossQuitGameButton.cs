/*
 * Menu button drawn with the given text in the menu font. Activating it clears QuitToMenu, marks
 * the quit as coming from a loss and switches the transitioner to its quit overlay.
 */
using System;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class LossQuitGameButton : TextButton
    {
        public LossQuitGameButton(String text, Vector2 position)
            : base(text, position, "HUD\\MenuFont")
        {

        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitToMenu = false;
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Loss;
            DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.QuitOverlay);
        }
    }
}
