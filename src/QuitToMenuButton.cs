/*
 * A pause-menu button that, when activated, marks the transition screen to return to the menu from
 * the Pause source, then switches the game into the Quit state.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    internal class QuitToMenuButton : TextureButton
    {
        private PauseMenu.PauseCallback callback;

        public QuitToMenuButton(Microsoft.Xna.Framework.Vector2 position, PauseMenu.PauseCallback callback)
            : base("quit2Menu", position)
        {
            this.callback = callback;
        }

        public override void Activate()
        {
            DordeRaGame.Transitioner.QuitToMenu = true;
            DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Pause;
            DordeRaGame.ChangeState(GameState.Quit);
        }

    }
}
