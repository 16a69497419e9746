/*
 * Title screen that slides a menu bar in from the left and a title in from the right, then pulses
 * a Press Start prompt through an alpha shader. When any of the four pads presses Start or A, or
 * Enter is pressed for pad one, the screen records that pad as the player, sets the controller
 * type from the pad's capabilities, saves preferences, switches to the menu and plays the pause
 * cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace DordeRa
{
    public class StartScreen : Screen
    {
        private Texture2D background;
        private Texture2D title;
        /// <summary>
        /// The bar starts just off-screen to the left, offset by its own width; the title starts at
        /// x 1800.
        /// </summary>
        private Vector2 backgroundPos;
        private Vector2 titlePos;
        /// <summary>
        /// Pixels that the bar, and the title once it moves, travel per update.
        /// </summary>
        private const float loadSpeed = 20f;
        private Effect alphaShader;
        private EffectParameter fade;
        TextButton button;
        float opacity;
        /// <summary>
        /// Added to opacity on each update; its sign flips at the 0.5 and 1 bounds so the prompt
        /// pulses.
        /// </summary>
        float rateFade;
        /// <summary>
        /// Set once the bar has arrived; Draw shows the prompt only after that.
        /// </summary>
        public bool loadDone;

        public StartScreen(SpriteBatch spriteBatch)
            : base(spriteBatch)
        {
            background = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");
            backgroundPos = new Vector2(-background.Width, 227);

            title = DordeRaGame.ContentManager.Load<Texture2D>("MenuTitle");
            titlePos = new Vector2(1800, 253);

            button = new TextButton("Press Start", new Vector2(864, 485), "HUD\\LargeFont");

            rateFade = 0.007f;
            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            // Handle to the shader's fade value, written before each prompt draw and reset
            // afterwards.
            fade = alphaShader.Parameters["fade"];
            loadDone = false;
            opacity = 0.5f;
        }

        public override void Update(GameTime gameTime)
        {
            // A 1000-pixel bar at x -1000 needs 50 updates to reach 0; the title starts moving
            // only once the bar passes -820, from the 10th update on.
            if (backgroundPos.X < 0)
            {
                backgroundPos.X += loadSpeed;
                // The title moves only in updates where the bar moves, so its travel stops when
                // the bar arrives.
                if (backgroundPos.X > -820)
                    titlePos.X -= loadSpeed;
            }
            else
            {
                // Input is read only after the slide-in, so presses made during it are ignored.
                loadDone = true;

                KeyboardState ks = DordeRaGame.KeyboardState;

                // The bounds are checked before adding, so opacity can pass a bound once, e.g.
                // 0.996 + 0.007 = 1.003, and is then pulled back to 1 and starts falling.
                if (opacity > 1)
                {
                    rateFade = -rateFade;
                    opacity = 1;
                }
                else if (opacity < 0.5f)
                {
                    rateFade = -rateFade;
                    opacity = 0.5f;
                }
                opacity += rateFade;

                // Pads are tested in order one to four, so when several press in the same update
                // the lowest-numbered pad wins; only pad one also accepts Enter.
                if (ks.IsKeyDown(Keys.Enter) || XInputHelper.GamePads[PlayerIndex.One].StartPressed
                    || XInputHelper.GamePads[PlayerIndex.One].APressed)
                {
                    // The pad that pressed becomes the player's pad. HUD later binds its fret
                    // checks to DordeRaGame.Player.
                    DordeRaGame.Player = PlayerIndex.One;
                    // Both guitar pad types count as Guitar; any other type reported for the pad
                    // gives Standard.
                    if (GamePad.GetCapabilities(PlayerIndex.One).GamePadType == GamePadType.AlternateGuitar
                        || GamePad.GetCapabilities(PlayerIndex.One).GamePadType == GamePadType.Guitar)
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
                    }
                    else
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
                    }
                    DordeRaGame.DordeRaStorage.savePreferences();
                    DordeRaGame.ChangeState(GameState.Menu);
                    Cue pause = SoundManager.GetCue("pause");
                    pause.Play();
                }
                else if (XInputHelper.GamePads[PlayerIndex.Two].StartPressed || XInputHelper.GamePads[PlayerIndex.Two].APressed)
                {

                    DordeRaGame.Player = PlayerIndex.Two;
                    if (GamePad.GetCapabilities(PlayerIndex.Two).GamePadType == GamePadType.AlternateGuitar
                        || GamePad.GetCapabilities(PlayerIndex.Two).GamePadType == GamePadType.Guitar)
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
                    }
                    else
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
                    }
                    DordeRaGame.DordeRaStorage.savePreferences();
                    DordeRaGame.ChangeState(GameState.Menu);
                    Cue pause = SoundManager.GetCue("pause");
                    pause.Play();
                }
                else if (XInputHelper.GamePads[PlayerIndex.Three].StartPressed
                    || XInputHelper.GamePads[PlayerIndex.Three].APressed)
                {

                    DordeRaGame.Player = PlayerIndex.Three;
                    if (GamePad.GetCapabilities(PlayerIndex.Three).GamePadType == GamePadType.AlternateGuitar
                        || GamePad.GetCapabilities(PlayerIndex.Three).GamePadType == GamePadType.Guitar)
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
                    }
                    else
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
                    }
                    DordeRaGame.DordeRaStorage.savePreferences();
                    DordeRaGame.ChangeState(GameState.Menu);
                    Cue pause = SoundManager.GetCue("pause");
                    pause.Play();

                }
                else if (XInputHelper.GamePads[PlayerIndex.Four].StartPressed || XInputHelper.GamePads[PlayerIndex.Four].APressed)
                {
                    DordeRaGame.Player = PlayerIndex.Four;
                    if (GamePad.GetCapabilities(PlayerIndex.Four).GamePadType == GamePadType.AlternateGuitar
                        || GamePad.GetCapabilities(PlayerIndex.Four).GamePadType == GamePadType.Guitar)
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
                    }
                    else
                    {
                        DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
                    }

                    DordeRaGame.DordeRaStorage.savePreferences();
                    DordeRaGame.ChangeState(GameState.Menu);
                    Cue pause = SoundManager.GetCue("pause");
                    pause.Play();
                }
            }

        }

        public override void Draw()
        {
            // The bar and title are drawn in a plain batch, without the shader.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(background, backgroundPos, new Rectangle(0, 0, background.Width, background.Height), Color.White);
            spriteBatch.Draw(title, titlePos, new Rectangle(0, 0, title.Width, title.Height), Color.White);
            spriteBatch.End();
            if (loadDone)
            {
	            // Opacity goes to the shader before the batch starts; with Immediate sorting,
	            // applying the pass after Begin makes it affect the button drawn next.
	            fade.SetValue(opacity);

	            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);	

	            alphaShader.CurrentTechnique.Passes[0].Apply();
                button.Draw(spriteBatch);

	            spriteBatch.End();
	            // Resets the shader's fade to 0.5, the same value opacity starts from.
	            fade.SetValue(0.5f);	        
            }
        }
    }
}
