/*
 * Runs the main menu, which is a vertical column of buttons. Update accepts input at most once
 * every keypressDelay milliseconds: it moves the selection, activates the chosen button, or opens
 * the quit confirmation over this screen. The selection lives in two places, currentButton and
 * each button's Selected flag, and SelectOption keeps them in step. Draw relies on that match: it
 * draws the selected button in a plain batch and the rest in a second batch through the alpha
 * shader.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    /// <summary>
    /// The main menu. TransitionScreen keeps the one instance, so the selection survives between
    /// visits.
    /// </summary>
    public class MenuScreen : Screen
    {
        #region Fields

        /// <summary>
        /// Milliseconds that must pass between accepted inputs, as on the other menus.
        /// </summary>
        private const float keypressDelay = 150f;
        /// <summary>
        /// This is the vertical gap between buttons, placing them at y = 280, 340, 400, 460 and
        /// 520, plus 580 for the buy button.
        /// </summary>
        private const int BUTTON_SPACING = 60;

        private Texture2D background;
        private Texture2D title;
        private Vector2 backgroundPos;
        private Vector2 titlePos;

        private Effect alphaShader;

        private List<Button> buttons;

        /// <summary>
        /// This is an index into buttons, and it always points to the one button whose Selected
        /// flag is true.
        /// </summary>
        private int currentButton;

        /// <summary>
        /// Counts the milliseconds since the last accepted input and is reset by every branch
        /// below.
        /// </summary>
        private float timeSinceKeypress;
        private NavHelp navHelp;

        #endregion

        #region Initialization

        public MenuScreen(SpriteBatch spriteBatch)
            : base(spriteBatch)
        {
            background = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");
            backgroundPos = new Vector2(0, 227);
            title = DordeRaGame.ContentManager.Load<Texture2D>("MenuTitle");
            titlePos = new Vector2(980, 253);

            buttons = new List<Button>();
            buttons.Add(new NewGameButton(new Vector2(500, 280)));
            buttons.Add(new LoadLevelButton(new Vector2(500, 280 + BUTTON_SPACING)));
            buttons.Add(new OptionsButton(new Vector2(500, 280 + 2 * BUTTON_SPACING)));
            buttons.Add(new HowToButton(new Vector2(500, 280 + 3 * BUTTON_SPACING)));
            buttons.Add(new CreditsButton(new Vector2(500, 280 + 4 * BUTTON_SPACING)));
            // Buying is offered only to trial players.
            if (Guide.IsTrialMode)
            {
                // The list holds six buttons in trial mode and five otherwise; SelectOption wraps
                // using Count, so it works with either length.
                buttons.Add(new BuyFullButton(new Vector2(500, 280 + 5 * BUTTON_SPACING)));
            }

            currentButton = 0;
            // The first button has to be flagged here. Otherwise Draw would draw button 0 twice,
            // once plainly and once dimmed.
            buttons[currentButton].Selected = true;
            timeSinceKeypress = 0f;

            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            navHelp = new NavHelp();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyState = DordeRaGame.KeyboardState;
            // Milliseconds is only the millisecond part of the frame's TimeSpan, so the count
            // grows by each frame's duration, and input is accepted once it passes 150.
            timeSinceKeypress += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceKeypress > keypressDelay)
            {
                // In the tests below, index 1 of this array is taken as down and index 0 as up.
                bool[] stickCont = XInputHelper.GamePads[DordeRaGame.Player].checkStickCont();

                // If down and up are both held during an accepted frame, the two SelectOption
                // calls cancel out, although the switch sound plays twice.
                if (keyState.IsKeyDown(Keys.Down) || XInputHelper.GamePads[DordeRaGame.Player].DownPressed || stickCont[1])
                {
                    SelectOption(currentButton + 1);
                    // Resetting the timer means that a held key repeats roughly every 150 ms
                    // instead of every frame.
                    timeSinceKeypress = 0.0f;
                    Cue c = SoundManager.GetCue("switch");
                    c.Play();
                }

                if (keyState.IsKeyDown(Keys.Up) || XInputHelper.GamePads[DordeRaGame.Player].UpPressed || stickCont[0])
                {
                    SelectOption(currentButton - 1);
                    timeSinceKeypress = 0.0f;
                    Cue c = SoundManager.GetCue("switch");
                    c.Play();
                }

                if (keyState.IsKeyDown(Keys.Enter) || XInputHelper.GamePads[DordeRaGame.Player].APressed)
                {
                    timeSinceKeypress = 0.0f;
                    // Activate may switch screens, but the rest of this Update still runs
                    // afterwards, including the back check below.
                    buttons[currentButton].Activate();
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                }

                // Backing out of the main menu asks to quit the game.
                if (keyState.IsKeyDown(Keys.Escape) || XInputHelper.GamePads[DordeRaGame.Player].BPressed
                    || XInputHelper.GamePads[DordeRaGame.Player].BackPressed)
                {
                    timeSinceKeypress = 0.0f;
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                    // Both quit values are set before ChangeState, which hands control to the
                    // transitioner's quit overlay drawn over this menu.
                    DordeRaGame.Transitioner.QuitToMenu = false;
                    DordeRaGame.Transitioner.QuitSrc = TransitionScreen.QuitSource.Main;
                    DordeRaGame.ChangeState(GameState.Quit);
                }
            }
        }

        public override void Draw()
        {
            // Immediate mode is used in both batches; in the second one, applying the shader pass
            // after Begin keeps it in effect for that batch's draws.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(background, backgroundPos, Color.White);
            spriteBatch.Draw(title, titlePos, Color.White);
            buttons[currentButton].Draw(spriteBatch);
            navHelp.Draw(spriteBatch);
            spriteBatch.End();

            // Unselected buttons are drawn dimmed through the alpha shader.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // Only the first pass of the current technique is applied, and only to the unselected
            // buttons drawn below.
            alphaShader.CurrentTechnique.Passes[0].Apply();
            foreach (Button button in buttons)
            {
                if (!button.Selected)
                {
                    button.Draw(spriteBatch);
                }
            }
            spriteBatch.End();
        }

        #endregion

        /// <summary>
        /// Selects a button, wrapping at both ends of the list.
        /// </summary>
        private void SelectOption(int option)
        {
            buttons[currentButton].Selected = false;
            // This wraps in both directions: with five buttons, -1 gives (-1 + 5) % 5 = 4 and 5
            // gives 10 % 5 = 0.
            currentButton = (option + buttons.Count) % buttons.Count;
            buttons[currentButton].Selected = true;
        }
    }
}
