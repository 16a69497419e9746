/*
 * Menu button that sets both the next and the current level numbers of the transitioner to 0 and
 * then switches the game to the Transition state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    class NewGameButton : TextureButton
    {
        public NewGameButton(Vector2 position) : base("NewGameButton", position) { }
        public override void Activate()
        {
            DordeRaGame.Transitioner.NextLevelNumber = 0;
            DordeRaGame.Transitioner.LevelNumber = 0;
            DordeRaGame.ChangeState(GameState.Transition);
        }
    }
}
