/*
 * A texture button. It clears the transition screen's quit-to-menu flag and marks the pause as the
 * quit source, then switches the game to the quit state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class QuitToArcadeButton : TextureButton
    {
        public QuitToArcadeButton(Vector2 position)
            : base("quit2Arcade", position)
        {
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitToMenu = false;
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Pause;
            DordeRaGame.ChangeState(GameState.Quit);
        }
    }
}
