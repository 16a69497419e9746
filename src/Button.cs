using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// A menu entry drawn about its centre; the screen that owns it calls Activate when it is
    /// chosen.
    /// </summary>
    public abstract class Button
    {
        #region Fields

        /// <summary>
        /// The centre of the button.
        /// </summary>
        protected Vector2 position;

        private bool selected;

        #endregion

        #region Properties

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Screens draw the selected button at full opacity and the others through alpha_fade.
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        #endregion

        #region Initialization

        public Button(Vector2 position)
        {
            this.position = position;
        }

        #endregion

        /// <summary>
        /// Moves the button, as the level list does when it scrolls.
        /// </summary>
        public void Shift(float x, float y)
        {
            position.X += x;
            position.Y += y;
        }

        public abstract void Activate();

        public abstract void Draw(SpriteBatch spriteBatch);
    }
}
