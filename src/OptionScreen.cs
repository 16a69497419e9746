/*
 * Lets the player choose between two controller types. The starting choice comes from the saved
 * controller code, which also sets the current controller setting. Update reads input at most once
 * per 150 ms delay and moves the selection with wrap-around. Enter or A activates the selected
 * button, and gamepad B returns to the main menu. Draw renders the selected button plainly, then
 * draws the others through the alpha shader.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class OptionScreen : Screen
    {
        /// <summary>
        /// Minimum time in milliseconds between handled inputs. It is compared against the
        /// accumulated timeSinceKeypress.
        /// </summary>
        private const float keypressDelay = 150f;
        private const float loadSpeed = 20;

        private Texture2D background;
        private Texture2D title;
        private Vector2 backgroundPos;
        private Vector2 titlePos;

        private Effect alphaShader;

        private List<Button> buttons;

        private int currentButton;

        private float timeSinceKeypress;
        private NavHelp navHelp;

        public OptionScreen(SpriteBatch spriteBatch) : base(spriteBatch)
        {
            background = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");
            backgroundPos = new Vector2(0, 227);
            title = DordeRaGame.ContentManager.Load<Texture2D>("OptionsTitle");
            titlePos = new Vector2(980, 253);
            buttons = new List<Button>();
            // List order matters: index 0 is the guitar button and index 1 is the controller
            // button. The saved-code mapping below relies on this order.
            buttons.Add(new GuitarButton(new Vector2(815, 484)));
            buttons.Add(new ControllerButton(new Vector2(934, 561)));

            currentButton = 0;
            timeSinceKeypress = 0f;

            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");

            // Default to guitar
            string def = DordeRaGame.DordeRaStorage.GameData.contType;
            if (def == "s")
            {
                currentButton = 1;
                DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
            }
            else if (def == "g")
            {
                currentButton = 0;
                DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
            }

            navHelp = new NavHelp();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyState = DordeRaGame.KeyboardState;
            // Elapsed milliseconds build up every frame. Input is read only after more than 150
            // ms, and each handled input resets the count.
            timeSinceKeypress += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceKeypress > keypressDelay)
            {
                bool[] stickCont = XInputHelper.GamePads[DordeRaGame.Player].checkStickCont();

                // Down and up are checked separately, so both can fire in the same frame and
                // cancel each other's move.
                if (keyState.IsKeyDown(Keys.Down) || XInputHelper.GamePads[DordeRaGame.Player].DownPressed || stickCont[1])
                {
                    SelectOption(currentButton + 1);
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
                    buttons[currentButton].Activate();
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                }

                // The return to the menu is read from the gamepad B button only.
                if (XInputHelper.GamePads[DordeRaGame.Player].BPressed)
                {
                    Cue c = SoundManager.GetCue("pause");
                    c.Play();
                    DordeRaGame.ChangeState(GameState.Menu);
                }
            }
        }

        public override void Draw()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(background, backgroundPos, new Rectangle(0, 0, background.Width, background.Height), Color.White);
            spriteBatch.Draw(title, titlePos, new Rectangle(0, 0, title.Width, title.Height), Color.White);
            // The selected button is drawn in the first batch without the shader.
            buttons[currentButton].Draw(spriteBatch);
            navHelp.Draw(spriteBatch);
            spriteBatch.End();

            // Don't allow alpha updating
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The shader is applied once for the whole batch, so every unselected button shares
            // the same fade value.
            alphaShader.CurrentTechnique.Passes[0].Apply();

            foreach (Button button in buttons)
            {
                // Skipping buttons whose Selected flag is set avoids drawing the highlighted
                // button a second time in faded form.
                if (!button.Selected)
                {
                    button.Draw(spriteBatch);
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Example with two buttons: option 2 wraps to 0. Option -1 gives -1 under C# %, and is
        /// then mapped to the last index, 1.
        /// </summary>
        private void SelectOption(int option)
        {
            this.currentButton = (option) % buttons.Count;

            if (currentButton < 0)
            {
                currentButton = buttons.Count - 1;
            }
        }
    }
}
