using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// Base of every screen the game switches between; DordeRaGame updates and draws the current
    /// one each frame.
    /// </summary>
    public abstract class Screen
    {
        #region Fields

        /// <summary>
        /// The game's one SpriteBatch, shared by every screen.
        /// </summary>
        protected SpriteBatch spriteBatch;

        #endregion

        #region Initialization

        public Screen(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
        }

        #endregion

        #region Update and Draw

        public abstract void Update(GameTime gameTime);

        public abstract void Draw();

        #endregion
    }
}
