using System;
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
    /// Menu button that switches to guitar controls and draws its texture turned a quarter turn.
    /// </summary>
    class GuitarButton : TextureButton
    {
        #region Initialization

        /// <summary>
        /// Constructs a new instance of the GuitarButton class
        /// </summary>
        /// <param name="position">The center of this button</param>
        public GuitarButton(Vector2 position)
            : base("Guitar", position)
        {
        }

        #endregion

        /// <summary>
        /// Switches the game to Guitar controls
        /// </summary>
        public override void Activate()
        {
            // The choice is saved at once so it survives a restart, then the menu is shown again.
            DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
            DordeRaGame.DordeRaStorage.savePreferences();
            DordeRaGame.ChangeState(GameState.Menu);
        }

        /// <summary>
        /// Draws the button
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch used to draw the button</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Rotating by minus pi/2 about the top-left origin makes the image extend upward from
            // position rather than centered on it.
            spriteBatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height)
                , new Rectangle(0, 0, texture.Width, texture.Height), Color.White, -(float)Math.PI / 2, Vector2.Zero,
                SpriteEffects.None, 0);
        }
    }
}
