/*
 * Lists the levels as scrolling buttons, each showing the saved best time and combo. Levels past
 * the unlocked count are labelled LOCKED. Update reads input at most once per 150 ms delay and
 * moves the selection with wrap-around. It scrolls an eight-row window (minButton up to, but not
 * including, maxButton) by physically shifting the button positions. Draw fades each unlocked row
 * in the window by its distance from the selection, using the alpha shader. It then draws the
 * locked rows that fall inside the window more dimly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class LevelSelectScreen : Screen
    {
        /// <summary>
        /// Time in milliseconds that must build up in timeSinceKeypress before the next input is
        /// read. Handled navigation and Enter reset the counter to zero.
        /// </summary>
        private const float keypressDelay = 150f;
        /// <summary>
        /// Row spacing in pixels. It is used both when placing the buttons and for every scroll
        /// shift, so the two must stay equal.
        /// </summary>
        private const int BUTTON_HEIGHT = 34;
        /// <summary>
        /// Window size. Every scroll step moves minButton and maxButton together, so the window
        /// keeps this many rows.
        /// </summary>
        private const int NUM_SHOWN = 8;

        private Texture2D background;
        private Texture2D title;
        private Texture2D header;
        private Vector2 backgroundPos;
        private Vector2 titlePos;
        private Vector2 headerPos;

        // For fading based on position in the list
        private Effect alphaShader;
        /// <summary>
        /// Handle to the shader's fade value. Draw sets it per row and restores it to 0.5 at the
        /// end.
        /// </summary>
        private EffectParameter fade;

        private List<Button> buttons;

        /// <summary>
        /// Index of the selected button. SelectOption keeps it between 0 and maxSelectable - 1.
        /// </summary>
        private int currentButton;
        private int minButton;
        private int maxButton;
        /// <summary>
        /// Number of selectable (unlocked) levels. It bounds the selection wrap and the scroll
        /// range.
        /// </summary>
        private int maxSelectable;

        private float timeSinceKeypress;
        private NavHelp navHelp;

        // For drawing 'locked'
        SpriteFont font;

        public LevelSelectScreen(SpriteBatch spriteBatch) : base(spriteBatch)
        {
            background = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");
            backgroundPos = new Vector2(0, 227);
            title = DordeRaGame.ContentManager.Load<Texture2D>("MenuTitle");
            titlePos = new Vector2(980, 253);
            header = DordeRaGame.ContentManager.Load<Texture2D>("SelectHeader");
            headerPos = new Vector2(340, 320);

            buttons = new List<Button>();

            font = DordeRaGame.ContentManager.Load<SpriteFont>("HUD\\MenuFont");
            for (int i = 0; i < DordeRaGame.Transitioner.Levels.LevelNames.Length; i++)
            {
                // Layout: [0] is the time text, [1] the combo text and [2] the level name. A level
                // without saved stats keeps empty time and combo strings.
                string[] def = { "", "", DordeRaGame.Transitioner.Levels.LevelNames[i] };

                // Read from save data
                if (DordeRaGame.DordeRaStorage.GameData.timesRemaining.Length > i &&
                    DordeRaGame.DordeRaStorage.GameData.combos[i] != 0)
                {
                    // Stats are shown only when the save data has an entry at this index and the
                    // combo there is nonzero.
                    def[1] = "" + DordeRaGame.DordeRaStorage.GameData.combos[i];

                    int min = (int)(DordeRaGame.DordeRaStorage.GameData.timesRemaining[i] / 60);
                    int sec = (int)DordeRaGame.DordeRaStorage.GameData.timesRemaining[i] % 60;
                    int ms = (int)((DordeRaGame.DordeRaStorage.GameData.timesRemaining[i] - (int)DordeRaGame.DordeRaStorage.GameData.timesRemaining[i]) * 100);

                    // Example: 125.5 seconds gives min 2, sec 5 and 50 hundredths, shown as
                    // "02:05:50". The third field is hundredths of a second, not milliseconds.
                    def[0] = String.Format("{0:00}:{1:00}:{2:00}", min, sec, ms);
                }

                // Create the button
                buttons.Add(new LevelSelectButton(def[0], def[1], def[2], new Vector2(664, 375 + (i * BUTTON_HEIGHT)), i));
            }

            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");

            minButton = 0;
            maxButton = NUM_SHOWN;
            fade = alphaShader.Parameters["fade"];
            fade.SetValue(.5f);

            // Unlocks indices up to lastLevelIndex + 1, capped at the level count. For example,
            // lastLevelIndex 2 with ten levels makes four rows selectable.
            maxSelectable = Math.Min(buttons.Count, DordeRaGame.DordeRaStorage.GameData.lastLevelIndex + 2);

            navHelp = new NavHelp();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyState = DordeRaGame.KeyboardState;
            timeSinceKeypress += gameTime.ElapsedGameTime.Milliseconds;

            if (timeSinceKeypress > keypressDelay)
            {
                // Stick flags are used as [0] for up and [1] for down.
                bool[] stickCont = XInputHelper.GamePads[DordeRaGame.Player].checkStickCont();

                if (keyState.IsKeyDown(Keys.Down) || XInputHelper.GamePads[DordeRaGame.Player].DownPressed || stickCont[1])
                {
                    SelectOption(currentButton + 1);
                    timeSinceKeypress = 0.0f;

                    Cue c = SoundManager.GetCue("switch");
                    c.Play();

                    // Shift stuffs if we're at the top, overflow is allowed at the bottom
                    if (currentButton == 0)
                    {
                        // Reset
                        for (int i = 0; i < maxSelectable; i++)
                        {
                            buttons[i].Shift(0, BUTTON_HEIGHT * minButton);
                        }

                        minButton = 0;
                        maxButton = NUM_SHOWN;
                    }
                    else if (maxButton < maxSelectable)
                    {
                        minButton++;
                        maxButton++;

                        // Shift all buttons upwards
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            buttons[i].Shift(0, -BUTTON_HEIGHT);
                        }
                    }
                }

                if (keyState.IsKeyDown(Keys.Up) || XInputHelper.GamePads[DordeRaGame.Player].UpPressed || stickCont[0])
                {
                    SelectOption(currentButton - 1);
                    timeSinceKeypress = 0.0f;
                    Cue c = SoundManager.GetCue("switch");
                    c.Play();

                    // Can't overflow past 0
                    if (maxSelectable > NUM_SHOWN)
                    {
                        // Landing on the last row after moving up means the selection wrapped from
                        // 0. The rows shift up so the window ends at maxSelectable. With ten rows
                        // and a window of 0..8, they move up 68 px and the window becomes 2..10.
                        if (currentButton == maxSelectable - 1)
                        {
                            // Reset
                            for (int i = 0; i < buttons.Count; i++)
                            {
                                buttons[i].Shift(0, -BUTTON_HEIGHT * (maxSelectable - maxButton));
                            }

                            maxButton = maxSelectable;
                            minButton = maxButton - NUM_SHOWN;

                            if (minButton < 0) minButton = 0;
                        }
                        else if (minButton > 0)
                        {
                            minButton--;
                            maxButton--;

                            // Shift all buttons down
                            for (int i = 0; i < maxSelectable; i++)
                            {
                                buttons[i].Shift(0, BUTTON_HEIGHT);
                            }
                        }
                    }
                }

                if (keyState.IsKeyDown(Keys.Enter) || XInputHelper.GamePads[DordeRaGame.Player].APressed)
                {
                    timeSinceKeypress = 0.0f;
                    buttons[currentButton].Activate();
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                }

                if (keyState.IsKeyDown(Keys.Escape) || XInputHelper.GamePads[DordeRaGame.Player].BPressed)
                {
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                    DordeRaGame.ChangeState(GameState.Menu);
                }
            }
        }

        public override void Draw()
        {
            spriteBatch.Begin();
            spriteBatch.Draw(background, backgroundPos, new Rectangle(0, 0, background.Width, background.Height), Color.White);
            spriteBatch.Draw(title, titlePos, new Rectangle(0, 0, title.Width, title.Height), Color.White);
            spriteBatch.Draw(header, headerPos, new Rectangle(0, 0, header.Width, header.Height), Color.White);
            // The selected button is drawn here without the shader. The shaded loop below skips
            // any button whose Selected flag is set.
            buttons[currentButton].Draw(spriteBatch);
            navHelp.Draw(spriteBatch);
            spriteBatch.End();

            // Fade all the buttons, but only if they are unlocked
            int i = minButton;
            for (; i < maxButton && i < maxSelectable; i++)
            {
                // Calculate how much to fade by based on distance from current index
                if (maxSelectable > NUM_SHOWN)
                {
                    // Example: with ten selectable rows, the selection at 2 and row 6, the fade is
                    // (1 - 4/8) * 0.8 = 0.4. With five selectable rows, the divisor becomes 5.
                    fade.SetValue((1 - (((float)Math.Abs(currentButton - i)) / (NUM_SHOWN))) * .8f);
                }
                else
                {
                    fade.SetValue((1 - (((float)Math.Abs(currentButton - i)) / maxSelectable)) * .8f);
                }

                // Draw the active button normally
                if (!buttons[i].Selected)
                {
                    // Each row gets its own Immediate batch, so the fade value just set for that
                    // row is applied when it is drawn.
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    alphaShader.CurrentTechnique.Passes[0].Apply();

                    buttons[i].Draw(spriteBatch);

                    spriteBatch.End();
                }
            }

            // Draw the locked buttons a little dimmer
            fade.SetValue(.15f);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            alphaShader.CurrentTechnique.Passes[0].Apply();

            // Last appearing button (however close it is)
            for (; i < maxButton && i < buttons.Count; i++)
            {
                spriteBatch.DrawString(font, "LOCKED",
                    new Vector2(814, buttons[i].Position.Y), Color.White, 0f,
                    new Vector2(0, font.MeasureString("LOCKED").Y / 2), 1f, SpriteEffects.None, 0f);
            }

            spriteBatch.End();

            // Reset it just to keep things simple...
            fade.SetValue(.5f);
        }

        /// <summary>
        /// Example with four selectable rows: option 4 wraps to 0. Option -1 gives -1, because C# %
        /// keeps the sign, and is then mapped to 3.
        /// </summary>
        private void SelectOption(int option)
        {
            this.currentButton = (option) % maxSelectable;

            if (currentButton < 0)
            {
                currentButton = maxSelectable - 1;
            }
        }
    }
}
