/*
 * A menu button drawn as one texture from the long-lived content manager, loaded once at
 * construction. It is drawn centred on its position by using half the texture's size as the
 * origin, and subclasses supply what Activate does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// A button drawn as one texture centred on its position.
    /// </summary>
    public abstract class TextureButton : Button
    {
        #region Fields

        protected Texture2D texture;

        #endregion

        #region Initialization

        public TextureButton(string assetName, Vector2 position)
            : base(position)
        {
            texture = DordeRaGame.ContentManager.Load<Texture2D>(assetName);
        }

        #endregion

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin uses integer division, so a texture 101 pixels wide gets an origin X of
            // 50.
            spriteBatch.Draw(texture, position, null, Color.White, 0,
                new Vector2(texture.Width / 2, texture.Height / 2), 1f, SpriteEffects.None, 0);
        }
    }
}
