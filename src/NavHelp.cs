/*
 * Draws one texture at its natural size, placed once at construction 300 pixels in from the
 * viewport's right edge and 70 down.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class NavHelp
    {
        protected Texture2D texture;
        protected Vector2 position;

        public NavHelp()
        {
            texture = DordeRaGame.ContentManager.Load<Texture2D>("backforwardguitar");
            position = new Vector2(DordeRaGame.GraphicsDevice.Viewport.Width - 300, 70);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height), Color.White);
        }
    }
}
