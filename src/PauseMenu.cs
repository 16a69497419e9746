using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;  
using Microsoft.Xna.Framework.Audio;

namespace DordeRa
{
    /// <summary>
    /// Handles logic pertaining to the in-game pause menu
    /// </summary>
    public class PauseMenu
    {
        /// <summary>
        /// Milliseconds that must pass after a handled press before another is read; without it a
        /// held key would move the highlight every frame.
        /// </summary>
        private const float keypressDelay = 150.0f;  //Time to delay after keypress
        public delegate void PauseCallback(Level.LevelState levelState);  //Callback for redirecting a level to a different state
        private Level currentLevel;  //Level that is currenlty paused
        private Texture2D background;  //Background image
        private Texture2D fill;  //Semi-transparent black screen
        private List<Button> buttons;  //List of buttons that are in the pause menu
        private Int16 currentButton;  //Index of the currently highlighted button
        private Effect alphaShader; // Shader to fade the unselected buttons
        private EffectParameter fade; // The fade parameter in the shader
        private float timeSinceKeypress;  //Accumulated time since key last pressed
        
        /// <summary>
        /// Constructor that sets up pause menu
        /// </summary>
        /// <param name="currentLevel"></param>
        public PauseMenu(Level currentLevel)
        {
            // Loads the art and the fading shader; the shader's fade parameter is fetched once and
            // reused on every draw.
            background = DordeRaGame.ContentManager.Load<Texture2D>("pauseGraphic");
            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            fade = alphaShader.Parameters["fade"];
            fade.SetValue(0.5f);

            buttons = new List<Button>();

            #region Button setup

            // Order in this list sets the Up/Down navigation order, and index 0 starts
            // highlighted.
            buttons.Add(new ResumeButton(new Vector2(757, 167), currentLevel.ChangeState));
            buttons.Add(new ResetButton(new Vector2(746, 260)));
            buttons.Add(new QuitToMenuButton(new Vector2(659, 364), currentLevel.ChangeState));
            buttons.Add(new QuitToArcadeButton(new Vector2(618, 453)));
            
            #endregion
            currentButton = 0;
            // Exactly one button is Selected at a time; Draw relies on this to draw it without the
            // fade.
            buttons[currentButton].Selected = true;
            timeSinceKeypress = 0.0f;

            //Setup the semi-transparent black overlay
            fill = new Texture2D(DordeRaGame.GraphicsDevice, DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height, false, SurfaceFormat.Color);
            Color[] data = new Color[fill.Width * fill.Height];
            for (int i = 0; i < data.Length; i++)
            {
                // Alpha is 256 * 0.8 = 204.8, truncated to 204 when cast to Byte, so the overlay
                // is about 80% opaque black.
                data[i] = new Color((Byte)0, (Byte)0, (Byte)0, (Byte)(256 * 0.8f));
            }
            // The overlay is sized to the viewport at construction; a later viewport resize leaves
            // it at the old size, though Draw stretches it to fit.
            fill.SetData<Color>(data);

            this.currentLevel = currentLevel;
        }

        /// <summary>
        /// Update the pause menu button on user inputs
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // The parameter is reset every frame, so any other code changing the shared shader's
            // fade is undone here.
            fade.SetValue(0.5f);
            KeyboardState keyState = DordeRaGame.KeyboardState;
            
            // Only whole milliseconds of the frame are added, so fractions of a millisecond are
            // dropped each frame.
            timeSinceKeypress = timeSinceKeypress + gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceKeypress > keypressDelay)
            {
                // The stick result is read as index 0 for up and 1 for down.
                bool[] thumb = XInputHelper.GamePads[DordeRaGame.Player].checkStickCont();
                if (keyState.IsKeyDown(Keys.Up) || XInputHelper.GamePads[DordeRaGame.Player].UpPressed || thumb[0])
                {
                    //Change currently selected button if Up is pressed
                    buttons[currentButton].Selected = false;
                    if (currentButton > 0)
                    {
                        currentButton--;
                    }
                    else
                    {
                        // Wraps from the first button to the last, so Up on index 0 goes to index
                        // 3.
                        currentButton = (Int16)(buttons.Count - 1);
                    }
                    buttons[currentButton].Selected = true;
                    timeSinceKeypress = 0.0f;

                    Cue switchCue = SoundManager.GetCue("switch");
                    switchCue.Play();
                }
                else if (keyState.IsKeyDown(Keys.Down) || XInputHelper.GamePads[DordeRaGame.Player].DownPressed || thumb[1])
                {
                    //Change currently selected button if Down is pressed
                    buttons[currentButton].Selected = false;
                    if (currentButton < buttons.Count - 1)
                    {
                        currentButton++;
                    }
                    else
                    {
                        // Wraps from the last button back to the first.
                        currentButton = 0;
                    }
                    buttons[currentButton].Selected = true;
                    timeSinceKeypress = 0.0f;

                    Cue switchCue = SoundManager.GetCue("switch");
                    switchCue.Play();
                }
                else if (keyState.IsKeyDown(Keys.Enter) || XInputHelper.GamePads[DordeRaGame.Player].APressed)
                {
                    //Activate the currently highlighted button if Enter is pressed
                    buttons[currentButton].Activate();
                    timeSinceKeypress = 0.0f;

                    Cue enterCue = SoundManager.GetCue("pause");
                    enterCue.Play();
                }

                // B and Start are checked after the navigation branches and outside them, so they
                // resume play even in a frame where a button was also activated.
                if (XInputHelper.GamePads[DordeRaGame.Player].BPressed)
                {
                    //Stop pause menu if B is pressed
                    currentLevel.ChangeState(Level.LevelState.Play);
                    // Returns at once so Start is not also handled in the same frame.
                    return;
                }
                if (XInputHelper.GamePads[DordeRaGame.Player].StartPressed)
                {
                    currentLevel.ChangeState(Level.LevelState.Play);
                }
            }
        }

        /// <summary>
        /// Draw the overlay and buttons
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // First pass draws the overlay, the background and only the selected button at full
            // opacity.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(fill, new Rectangle(0, 0, DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height), Color.White);
            spriteBatch.Draw(background, new Vector2(0, 0), new Rectangle(0, 0, background.Width, background.Height), Color.White);
            buttons[currentButton].Draw(spriteBatch);
            spriteBatch.End();

            // Second pass draws every unselected button through the fade shader, so they appear
            // dimmer than the highlighted one.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            alphaShader.CurrentTechnique.Passes[0].Apply();
            foreach (Button b in buttons)
            {
                if (!b.Selected)
                    b.Draw(spriteBatch);
            }
            spriteBatch.End();
        }
    }
}
