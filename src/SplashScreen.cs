/*
 * Shows a centred logo under a full-screen overlay whose opacity is passed to the fade shader.
 * Update lowers the opacity each frame until it reaches zero, then creates a timer once. When the
 * timer's callback runs, opacity rises again, and the game moves to the start screen when it
 * reaches 1. Draw renders the logo first and the overlay on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
    public class SplashScreen : Screen
    {
        Texture2D logo;
        Texture2D fill;
        Vector2 logoPos;

        Effect alphaShader;
        EffectParameter fade;
        float opacity;

        Boolean fadingOut;

        SplashTimer timer;

        public SplashScreen(SpriteBatch spriteBatch)
            : base(spriteBatch)
        {
            logo = DordeRaGame.ContentManager.Load<Texture2D>("logo");
            logoPos = new Vector2(640, 360);
            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            fade = alphaShader.Parameters["fade"];
            // Opacity changes by 0.0325 per Update call, not per second. Going from 1 to zero
            // therefore takes 31 calls and ends at about -0.0075.
            opacity = 1f;
            fadingOut = false;

            fill = new Texture2D(DordeRaGame.GraphicsDevice, DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height, false, SurfaceFormat.Color);
            Color[] color = new Color[fill.Width * fill.Height];
            // Every pixel of the viewport-sized texture gets the same opaque colour, so the
            // overlay covers the whole screen.
            for (int i = 0; i < color.Length; color[i++] = new Color((byte)0x2E, (byte)0x2E, (byte)0x2E, (byte)0xFF)) ;
            fill.SetData(color);
        }

        public override void Update(GameTime gametime)
        {
            if (timer != null)
                timer.Update(gametime.ElapsedGameTime.TotalSeconds);

            if (!fadingOut)
            {
                // Fade up
                if (opacity > 0)
                {
                    opacity -= .0325f;
                }
                else
                {
                    // This branch runs every frame once opacity is no longer positive. The null
                    // check means only one timer is ever created.
                    if (timer == null)
                    {
                        timer = new SplashTimer(TimerCallback);
                    }
                }
            }
            else
            {
                opacity += .0325f;
                if (opacity >= 1)
                {
                    DordeRaGame.ChangeState(GameState.StartScreen);
                }
            }
        }

        public override void Draw()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // Logo
            spriteBatch.Draw(logo, logoPos, new Rectangle(0, 0, logo.Width, logo.Height), Color.White, 0f,
                new Vector2(logo.Width / 2, logo.Height / 2), 1f, SpriteEffects.None, 0f);
            spriteBatch.End();

            // Black box (fade in)
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // The overlay is drawn with the current opacity. The fade value is then put back to
            // 0.5, the same value the level select screen restores after its own drawing.
            fade.SetValue(opacity);
            alphaShader.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(fill, new Rectangle(0, 0, DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height)
                , Color.White);
            fade.SetValue(.5f);
            spriteBatch.End();
        }

        /// <summary>
        /// Given to the splash timer. Setting fadingOut moves Update from the fade-up branch to the
        /// fade-out branch.
        /// </summary>
        public void TimerCallback()
        {
            fadingOut = true;
        }
    }
}
