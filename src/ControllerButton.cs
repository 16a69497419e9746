using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
    class ControllerButton : TextureButton
    {
        #region Initialization

        /// <summary>
        /// Constructs a new instance of the ControllerButton class
        /// </summary>
        /// <param name="position">The center of this button</param>
        public ControllerButton(Vector2 position) : base("controller", position)
        {
        }

        #endregion

        /// <summary>
        /// Switches the game to standard Xbox controller
        /// </summary>
        public override void Activate()
        {
            // Same order as the guitar button: set the type, save it, then return to the menu.
            DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
            DordeRaGame.DordeRaStorage.savePreferences();
            DordeRaGame.ChangeState(GameState.Menu);
        }
    }
}
