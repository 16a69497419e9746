/*
 * Texture button drawn with the "OptionsButton" asset that switches the game to the Options state
 * when activated.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class OptionsButton : TextureButton
    {
        public OptionsButton(Vector2 position)
            : base("OptionsButton", position)
        {

        }

        public override void Activate()
        {
            DordeRaGame.ChangeState(GameState.Options);
        }
    }
}
