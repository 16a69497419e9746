/*
 * Menu button that, when activated, sets the transitioner's next level number to -4 and switches
 * the game to the Transition state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class HowToButton : TextureButton
    {
        public HowToButton(Vector2 position) : base("HowToPlayButton", position) { }
        public override void Activate()
        {
            DordeRaGame.Transitioner.NextLevelNumber = -4;
            DordeRaGame.ChangeState(GameState.Transition);
        }
    }
}
