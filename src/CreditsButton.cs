using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
    /// <summary>
    /// Button which represents the credits spot on the main menu
    /// </summary>
    class CreditsButton : TextureButton
    {
        #region Initialization

        /// <summary>
        /// Constructs a new instance of the CreditsButton class
        /// </summary>
        /// <param name="position">The center of this button</param>
        public CreditsButton(Vector2 position)
            : base("CreditsButton", position)
        {
        }

        #endregion

        /// <summary>
        /// Begins the credits sequence
        /// </summary>
        public override void Activate()
        {
            // A next level number of -1 tells the transition state to run the credits instead of a
            // level.
            DordeRaGame.Transitioner.NextLevelNumber = -1;
            DordeRaGame.ChangeState(GameState.Transition);
        }
    }
}
