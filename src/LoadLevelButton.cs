/*
 * A texture button drawn from the LoadLevelButton asset that, when activated, switches the game to
 * the level menu state.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class LoadLevelButton : TextureButton
    {
        public LoadLevelButton(Vector2 position)
            : base("LoadLevelButton", position)
        {
        }

        public override void Activate()
        {
            DordeRaGame.ChangeState(GameState.LevelMenu);
        }
    }
}
