/*
 * A pause-menu button that, when activated, invokes the callback it was given with the Play level
 * state to resume the level.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    internal class ResumeButton : TextureButton
    {
        private PauseMenu.PauseCallback callback;

        public ResumeButton(Vector2 position, PauseMenu.PauseCallback callback)
            : base("resume", position)
        {
            this.callback = callback;
        }

        public override void Activate()
        {
            callback.Invoke(Level.LevelState.Play);
        }
    }
}
