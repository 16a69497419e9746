using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// A button drawn as text centred on its position. On its own it does nothing when activated,
    /// so it also serves as a label.
    /// </summary>
    public class TextButton : Button
    {
        #region Fields

        protected SpriteFont font;
        protected string text;

        #endregion

        #region Initialization

        public TextButton(string text, Vector2 position, string fontAssetName)
            : base(position)
        {
            this.text = text;
            font = DordeRaGame.ContentManager.Load<SpriteFont>(fontAssetName);
        }

        #endregion

        public override void Activate()
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(font, text, position, Color.White, 0, font.MeasureString(text) / 2, 1f,
                SpriteEffects.None, 0);
        }
    }
}
