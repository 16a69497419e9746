/*
 * Runs the game's in-between phase as a state machine: Update moves transState on each frame, and
 * Draw renders whatever that state shows. A level's end passes through one-frame states (Loss,
 * Won, Reset, QuitToMenu, Return) that record stats or pick nextlevelIndex, then into overlays
 * where the player picks a button with keyboard or gamepad. Leaving a level runs FadeOut, Loading
 * and FadeIn in that order: a fill fades in over the scene, transient content is unloaded and the
 * next level loaded, and the fill fades out before control passes on through
 * DordeRaGame.ChangeState. Negative nextlevelIndex values pick a destination that is not a level,
 * and opacity and the shader's fade parameter are shared between Update and Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace DordeRa
{
    public class TransitionScreen : Screen
    {
        /// <summary>
        /// Loss, Won, Reset, QuitToMenu and Return each do their work in one Update and then call
        /// changeState. The overlay states stay put until the player activates a button. FadeOut
        /// hands off to Loading, and Loading hands off to FadeIn.
        /// </summary>
        public enum TransitionState
        {
            None,
            Loss,
            QuitToMenu,
            QuitOverlay,
            Return,
            LossOverlay,
            Won,
            WinOverlay,
            Reset,
            FadeOut,
            Loading,
            FadeIn
        }
        /// <summary>
        /// Tells the Return state where to go back to: the loss or win overlay, the main menu, or
        /// the paused game.
        /// </summary>
        public enum QuitSource
        {
            None,
            Main,
            Pause,
            Loss,
            Win
        }

        /// <summary>
        /// Read by the switch in Update and by Draw to choose which branch runs. It is set only
        /// through changeState, so each change also restarts the keypress delay.
        /// </summary>
        private TransitionState transState;
        /// <summary>
        /// Return switches on this value. Loading sets it to None, and Draw skips the level
        /// backdrop while it is Pause.
        /// </summary>
        private QuitSource quitSrc; // repurposed from last time
        private bool quitToMenu;    // to see if the source was from the pause screen
        private int levelIndex;     // level being played
        private int nextlevelIndex; // level to be played next
        private int tmpLevelIndex;  // level index to use for HUD and for choosing
                                    // whether to quit to main menu or quit game
        private LevelCollection levels;
        /// <summary>
        /// Cached level from TransientCM. getLevel fills it lazily, and Loading clears it before it
        /// loads the next level, so it is null between levels and on non-level destinations.
        /// </summary>
        private Level currentLevel;
        private HUD currentHUD;
        /// <summary>
        /// Drawn behind the fade or overlays when there is no level to draw. Loading resets it to
        /// null.
        /// </summary>
        private Screen oldScreen;

        /// <summary>
        /// Created lazily by getMainMenu. FadeIn updates it when heading to the menu, so
        /// getMainMenu must have run before that point.
        /// </summary>
        private MenuScreen menuScreen;
        private CreditScreen credits;
        private HowToScreen howTo;

        /// <summary>
        /// Each overlay has its own button list. currentButton indexes whichever list is on screen:
        /// three buttons for loss and win, two for the quit confirmation.
        /// </summary>
        List<Button> lossButtons;
        List<Button> winButtons;
        List<Button> quitButtons;

        private const string LOSS_FONT = "HUD\\LargeFont";

        /// <summary>
        /// Shared by all three button lists, so it is set back to 0 after each activation and
        /// before the quit overlay opens.
        /// </summary>
        private int currentButton;
        private int maxStreak;
        private int ballsLeft;
        private float timeRemaining;
        /// <summary>
        /// Milliseconds since the last accepted navigation or activation. Input is ignored until it
        /// passes keypressDelay, so one held key does not skip across several buttons in successive
        /// frames.
        /// </summary>
        private float timeSinceKeypress;
        /// <summary>
        /// Set to NO_OVERLAY_TIMER while no overlay is timing. The loss and win overlays start it
        /// at 0 on their first update, and they ignore input until it reaches OVERLAY_TIMER_DELAY.
        /// </summary>
        private float overlayTimer;
        /// <summary>
        /// Minimum gap, in milliseconds, between accepted menu inputs.
        /// </summary>
        private const float keypressDelay = 150;
        /// <summary>
        /// Marks the overlay timer as stopped. Update only adds elapsed time while the timer
        /// differs from this value.
        /// </summary>
        private const float NO_OVERLAY_TIMER = -1;
        /// <summary>
        /// Milliseconds a loss or win overlay must be shown before it accepts input.
        /// </summary>
        private const float OVERLAY_TIMER_DELAY = 750;
        /// <summary>
        /// Fade amount for the full-screen fill, from 0 (clear) to 1 (covered). FadeOut raises it
        /// and FadeIn lowers it in steps of 0.02 per update, so each fade takes about 50 updates.
        /// </summary>
        private float opacity;

        /// <summary>
        /// Dark gray full-screen texture used for the fade between screens.
        /// </summary>
        private Texture2D fill;
        /// <summary>
        /// Black full-screen texture drawn through the alpha shader behind the quit confirmation
        /// box.
        /// </summary>
        private Texture2D fill2;
        private Texture2D loadingGraphic;
        private Texture2D outOfTime;     // texture for loss overlay
        private Texture2D aWinnerIsU;    // texture for win overlay
        private Texture2D quitOverlay;   // texture for confirm overlay

        private string ballsLeftTxt;    // number of balls left
        private string maxComboTxt;     // max combo the user got
        private string timeLeftTxt;     // for the win overlay

        private SpriteFont lossFont;

        private Effect alphaShader;
        /// <summary>
        /// The shader's "fade" parameter. Draw sets it to opacity for the fade, then puts it back
        /// to 0.5. The overlays draw their unselected buttons with whatever value it holds at that
        /// time.
        /// </summary>
        private EffectParameter fade;

        private Vector2 loadingPos;
        private Vector2 outOfTimePos;
        private Vector2 ballsLeftPos;
        private Vector2 maxComboPos;
        private Vector2 timeLeftPos;
        private Vector2 quitPos;    // position of confirm box

        #region properties
        public CreditScreen Credits
        {
            get { return credits; }
        }

        public HowToScreen HowTo
        {
            get { return howTo; }
        }

        public int LevelNumber
        {
            get { return levelIndex; }
            set { levelIndex = value; }
        }

        public int NextLevelNumber
        {
            get { return nextlevelIndex; }
            set { nextlevelIndex = value; }
        }

        public int TmpLevelNumber
        {
            get { return tmpLevelIndex; }
            set { tmpLevelIndex = value; }
        }

        public Screen OldScreen
        {
            get { return oldScreen; }
            set { oldScreen = value; }
        }

        public LevelCollection Levels
        {
            get { return levels; }
        }

        public QuitSource QuitSrc
        {
            get { return quitSrc; }
            set { quitSrc = value; }
        }

        public bool QuitToMenu
        {
            get { return quitToMenu; }
            set { quitToMenu = value; }
        }
        #endregion
        /// <summary>
        /// Loads the lasting assets through DordeRaGame.ContentManager, while levels are loaded
        /// later through TransientCM, which Loading unloads. It builds the two fill textures, the
        /// overlay buttons and placeholder texts. The loss and win overlay updates overwrite those
        /// texts before they are shown.
        /// </summary>
        public TransitionScreen(SpriteBatch spriteBatch, LevelCollection levels) : base(spriteBatch)
        {
 
            transState = TransitionState.None;
            levelIndex = 0;
            tmpLevelIndex = 0;
            currentLevel = null;
            currentHUD = null;

            this.levels = levels;

            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            loadingGraphic = DordeRaGame.ContentManager.Load<Texture2D>("loading");
            outOfTime = DordeRaGame.ContentManager.Load<Texture2D>("OutOfTime");
            aWinnerIsU = DordeRaGame.ContentManager.Load<Texture2D>("AWinnerIsU");
            quitOverlay = DordeRaGame.ContentManager.Load<Texture2D>("Confirm");
            lossFont = DordeRaGame.ContentManager.Load<SpriteFont>(LOSS_FONT);

            outOfTimePos = new Vector2(182, 198);
            quitPos = new Vector2(458, 228);

            fade = alphaShader.Parameters["fade"];
            // Both fills match the viewport size when the constructor runs, so Draw can stretch
            // them over the whole screen.
            fill = new Texture2D(DordeRaGame.GraphicsDevice,
                                DordeRaGame.GraphicsDevice.Viewport.Width,
                                DordeRaGame.GraphicsDevice.Viewport.Height,
                                false,
                                SurfaceFormat.Color);

            fill2 = new Texture2D(DordeRaGame.GraphicsDevice,
                                DordeRaGame.GraphicsDevice.Viewport.Width,
                                DordeRaGame.GraphicsDevice.Viewport.Height,
                                false,
                                SurfaceFormat.Color);
            // One Color per pixel is needed for SetData to cover the whole texture. Because fill
            // and fill2 have the same size, one loop fills both arrays.
            Color[] c = new Color[fill.Width * fill.Height];
            Color[] b = new Color[fill2.Width * fill2.Height];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = new Color(46, 46, 46, 255);
                b[i] = new Color(0, 0, 0, 255);
            }
            fill.SetData<Color>(c);
            fill2.SetData<Color>(b);
            opacity = 0;

            // levelIndex is still 0 here, so the first Loading starts from the first level unless
            // NextLevelNumber is set beforehand.
            nextlevelIndex = levelIndex;
            oldScreen = null;
            menuScreen = null;
            credits = new CreditScreen(spriteBatch);
            howTo = new HowToScreen(spriteBatch);

            loadingPos = new Vector2(DordeRaGame.GraphicsDevice.Viewport.Width - 250,
                DordeRaGame.GraphicsDevice.Viewport.Height - 100);

            lossButtons = new List<Button>();
            winButtons = new List<Button>();
            quitButtons = new List<Button>();
            
            // loss overlay buttons
            lossButtons.Add(new LossResetButton("Retry Level",      new Vector2(533, 392)));
            lossButtons.Add(new LossToMenuButton("Main Menu",       new Vector2(536, 435)));
            lossButtons.Add(new LossQuitGameButton("Quit Game",     new Vector2(539, 480)));

            // win overlay buttons
            winButtons.Add(new AdvanceButton("Next Level",          new Vector2(533, 392)));
            winButtons.Add(new WinToMenuButton("Main Menu",         new Vector2(536, 435)));
            winButtons.Add(new WinQuitGameButton("Quit Game",       new Vector2(539, 480)));

            // confirmation buttons
            quitButtons.Add(new NoButton("No",                      new Vector2(600, 346)));
            quitButtons.Add(new YesButton("Yes",                    new Vector2(585, 395)));

            ballsLeftTxt = "Balls Left: 99";
            maxComboTxt = "Max Combo: 0";
            timeLeftTxt = "Time Left: 00:00:00";

            ballsLeftPos = new Vector2(275, 336);
            maxComboPos = new Vector2(660, 336);
            timeLeftPos = new Vector2(225, 336);

            currentButton = 0;
            timeSinceKeypress = 0;
            quitToMenu = false;
            // Starts as Main, so a Return before any other source is set sends the game to the
            // menu.
            quitSrc = QuitSource.Main;
            maxStreak = 0;
            timeRemaining = 0;
            ballsLeft = 0;

            // No overlay is showing yet, so the timer begins stopped.
            overlayTimer = NO_OVERLAY_TIMER;
        }

        public void changeState(TransitionState state)
        {
            transState = state;
            // A key still held from the screen that asked for this state must wait the delay too.
            timeSinceKeypress = 0;
        }


        /// <summary>
        /// Creates the menu on first request and hands back the same instance after that.
        /// </summary>
        public MenuScreen getMainMenu()
        {
            if (menuScreen == null)
            {
                menuScreen = new MenuScreen(spriteBatch);
            }
            return menuScreen;
        }

        /// <summary>
        /// Loads the level at levelIndex on first call and caches it until Loading clears
        /// currentLevel. Because the level comes from TransientCM, it is unloaded with the rest of
        /// that manager's content.
        /// </summary>
        public Level getLevel()
        {
            if (currentLevel == null)
            {
                currentLevel = DordeRaGame.TransientCM.Load<Level>(levels.AssetNames[levelIndex]);
            }

            return currentLevel;
        }

        /// <summary>
        /// Builds the HUD from currentLevel as it stands. getLevel, or a finished Loading, has to
        /// come first so the HUD is not built around a null level. The HUD is then cached until
        /// Loading replaces or clears it.
        /// </summary>
        public HUD getHUD()
        {
            if (currentHUD == null)
            {
                currentHUD = new HUD(currentLevel);
            }
            return currentHUD;
        }

        public override void Update(GameTime gametime)
        {
            // The timer only runs once an overlay has started it. While it is stopped, elapsed
            // time is not added.
            if (overlayTimer != NO_OVERLAY_TIMER)
            {
                overlayTimer += (float)gametime.ElapsedGameTime.TotalMilliseconds;
            }
            KeyboardState state = DordeRaGame.KeyboardState; // "current state"
            // Index 0 of this array is read as stick-up and index 1 as stick-down in the menu
            // handling below.
            bool[] leftStickControls = XInputHelper.GamePads[DordeRaGame.Player].checkStickCont();
            timeSinceKeypress += gametime.ElapsedGameTime.Milliseconds;

            switch (transState)
            {
                // The quit confirmation checks only the keypress delay, not the overlay timer, so
                // it accepts input as soon as the delay from changeState has passed.
                case TransitionState.QuitOverlay:
                    // Set again on every frame of the overlay: -2 when the quit began as a quit to
                    // menu, -3 otherwise. The value is exposed through TmpLevelNumber.
                    if (!quitToMenu)
                    {
                        tmpLevelIndex = -3;
                    }
                    else
                    {
                        tmpLevelIndex = -2;
                    }
                    if (timeSinceKeypress > keypressDelay)
                    {
                        if (state.IsKeyDown(Keys.Down) ||
                                XInputHelper.GamePads[DordeRaGame.Player].DownPressed ||
                                leftStickControls[1])
                        {
                            // Down goes to the next button and wraps past the last one to the
                            // first (see SelectOption).
                            SelectOption(currentButton + 1, quitButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }
                        if (state.IsKeyDown(Keys.Up) ||
                                XInputHelper.GamePads[DordeRaGame.Player].UpPressed ||
                                leftStickControls[0])
                        {
                            SelectOption(currentButton - 1, quitButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }

                        // Activation resets the keypress timer first, so the next screen or state
                        // does not act on the same Enter or A press.
                        if (state.IsKeyDown(Keys.Enter) ||
                                XInputHelper.GamePads[DordeRaGame.Player].APressed)
                        {
                            timeSinceKeypress = 0;
                            quitButtons[currentButton].Activate();
                            Cue sound = SoundManager.GetCue("pause");
                            sound.Play();
                            currentButton = 0; // reset button
                        }
                        if (XInputHelper.GamePads[DordeRaGame.Player].BPressed)
                        {
                            timeSinceKeypress = 0;
                            quitButtons[0].Activate(); // activate "No" button
                            Cue sound = SoundManager.GetCue("pause");
                            sound.Play();
                            currentButton = 0; // reset button
                        }
                    }
                    break;
                // Opens the quit confirmation on the next frame, with its first button selected
                // and quitToMenu set. The QuitOverlay branch reads that flag for tmpLevelIndex.
                case TransitionState.QuitToMenu:
                    currentButton = 0;
                    tmpLevelIndex = -2; // don't need for now
                    quitToMenu = true;
                    changeState(TransitionState.QuitOverlay);
                    break;
                // Goes back to the screen the quit was started from. If quitSrc is None, no case
                // matches and the screen stays in Return.
                case TransitionState.Return:
                    switch (quitSrc)
                    {
                        case QuitSource.Loss:
                            changeState(TransitionState.LossOverlay);
                            break;
                        case QuitSource.Win:
                            changeState(TransitionState.WinOverlay);
                            break;
                        case QuitSource.Main:
                            DordeRaGame.ChangeState(GameState.Menu);

                            break;
                        case QuitSource.Pause:
                            DordeRaGame.ChangeState(GameState.Return);
                            break;
                    }
                    break;
                // Copies the finished level's stats before the overlay shows them, so currentLevel
                // must not be null here. nextlevelIndex -2 makes a later fade end at the main menu
                // unless a button changes it.
                case TransitionState.Loss:
                    nextlevelIndex = -2; // back to main menu
                    maxStreak = currentLevel.MaxStreak;
                    ballsLeft = currentLevel.NumBalls;

                    changeState(TransitionState.LossOverlay); // change overlay type for next loop
                    break;
                case TransitionState.LossOverlay:
                    // The level keeps updating behind the overlay, so it keeps moving under the
                    // loss box.
                    if (currentLevel != null)
                    {
                        currentLevel.Update(gametime);
                    }
                    // On the first overlay frame the timer is stopped. Setting it to 0 here starts
                    // the 750 ms wait, and the timer counts up from the next frame.
                    if (overlayTimer == NO_OVERLAY_TIMER)
                        overlayTimer = 0;

                    maxComboTxt = "Max Combo: " + maxStreak;
                    ballsLeftTxt = "Balls Left: " + ballsLeft;
                    // Both waits must pass: 150 ms since the last input and 750 ms since the
                    // overlay appeared.
                    if (timeSinceKeypress > keypressDelay &&
                        overlayTimer >= OVERLAY_TIMER_DELAY)
                    {
                        if (state.IsKeyDown(Keys.Down) ||
                                XInputHelper.GamePads[DordeRaGame.Player].DownPressed ||
                                leftStickControls[1])
                        {
                            SelectOption(currentButton + 1, lossButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }
                        if (state.IsKeyDown(Keys.Up) ||
                                XInputHelper.GamePads[DordeRaGame.Player].UpPressed ||
                                leftStickControls[0])
                        {
                            SelectOption(currentButton - 1, lossButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }

                        if (state.IsKeyDown(Keys.Enter) ||
                                XInputHelper.GamePads[DordeRaGame.Player].APressed)
                        {
                            timeSinceKeypress = 0;
                            // The timer is stopped on activation, so the next overlay starts its
                            // own wait from 0.
                            overlayTimer = NO_OVERLAY_TIMER;
                            lossButtons[currentButton].Activate();
                            Cue sound = SoundManager.GetCue("pause");
                            sound.Play();
                            currentButton = 0; // reset button
                        }
                    }
                    break;
                // Replays the level just played by sending the same index through the fade and
                // load.
                case TransitionState.Reset:
                    nextlevelIndex = levelIndex; // same as the one you were playing
                    changeState(TransitionState.FadeOut);
                    break;
                case TransitionState.Won:
                    // For example, with five levels and levelIndex 4, the check below is true (4
                    // >= 4). nextlevelIndex then becomes -1, which makes FadeIn go to the credits.
                    nextlevelIndex = levelIndex + 1; // advance to next level
                    if(levelIndex >= levels.AssetNames.Length - 1) //no more levels left, end game
                        nextlevelIndex = -1;
                    // Stats are copied here so the overlay text can be rebuilt each frame from
                    // fixed numbers while the level keeps updating behind it.
                    maxStreak = currentLevel.MaxStreak;
                    timeRemaining = (float)currentLevel.RemainingTime;
                    changeState(TransitionState.WinOverlay); // change overlay type for next loop
                    break;
                case TransitionState.WinOverlay:
                    if (currentLevel != null)
                    {
                        currentLevel.Update(gametime);
                    }
                    if (overlayTimer == NO_OVERLAY_TIMER)
                        overlayTimer = 0;

                    maxComboTxt = "Max Combo: " + maxStreak;
                    // For example, 83.47 seconds left gives 01:23. The hundredths come from the
                    // fraction above the whole remaining seconds, so 47 here.
                    int minutes = (int)(timeRemaining / 60);
                    int seconds = (int)(timeRemaining % 60);
                    int cents = (int)((timeRemaining - (int)timeRemaining) * 100);
                    timeLeftTxt = "Time Left: " + string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, cents);
                    if (timeSinceKeypress > keypressDelay &&
                        overlayTimer >= OVERLAY_TIMER_DELAY)
                    {
                        if (state.IsKeyDown(Keys.Down) ||
                                XInputHelper.GamePads[DordeRaGame.Player].DownPressed ||
                                leftStickControls[1])
                        {
                            SelectOption(currentButton + 1, winButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }
                        if (state.IsKeyDown(Keys.Up) ||
                                XInputHelper.GamePads[DordeRaGame.Player].UpPressed ||
                                leftStickControls[0])
                        {
                            SelectOption(currentButton - 1, winButtons);
                            timeSinceKeypress = 0;
                            Cue sound = SoundManager.GetCue("switch");
                            sound.Play();
                        }

                        if (state.IsKeyDown(Keys.Enter) ||
                                XInputHelper.GamePads[DordeRaGame.Player].APressed)
                        {
                            timeSinceKeypress = 0;
                            overlayTimer = NO_OVERLAY_TIMER;
                            winButtons[currentButton].Activate();
                            Cue sound = SoundManager.GetCue("pause");
                            sound.Play();
                            //save game
                            DordeRaGame.DordeRaStorage.saveLevel(maxStreak, timeRemaining, levelIndex);
                            currentButton = 0; // reset button
                        }
                    }
                    break;
                case TransitionState.FadeOut:
                    // Once fully covered, loading runs on the next update, while the screen is
                    // hidden.
                    if (opacity >= 1) // fade to black
                    {
                        currentButton = 0; // reset button
                        changeState(TransitionState.Loading);
                    }
                    else
                    {
                        if (currentLevel != null)
                        {
                            currentLevel.Update(gametime);
                        }
                        // Each step adds 0.02, so from 0 the fill covers the screen after about 50
                        // updates. The level keeps updating under it while it darkens.
                        opacity += 0.02f;
                    }
                    break;
                // Runs once while the screen is fully covered. Pinning opacity to 1 makes FadeIn
                // start from a full cover even if the last FadeOut step went past it.
                case TransitionState.Loading:
                    opacity = 1;

                    // Unloading drops the old level's content. currentLevel is cleared right
                    // after, so nothing keeps using the unloaded level.
                    DordeRaGame.TransientCM.Unload();
                    XInputHelper.GamePads[DordeRaGame.Player].UnloadEventHandlers();

                    currentLevel = null;
                    // A non-negative index loads that level and a fresh HUD for it. -3 changes the
                    // game to Ended. Any other negative value leaves no level or HUD loaded.
                    if (nextlevelIndex >= 0)
                    {
                        levelIndex = nextlevelIndex;
                        currentLevel = DordeRaGame.TransientCM.Load<Level>(
                                        levels.AssetNames[levelIndex]);
                        currentHUD = new HUD(currentLevel);
                        ShaderManager.ClearWrappedWaves();
                    }
                    else if (nextlevelIndex == -3)
                    {
                        DordeRaGame.ChangeState(GameState.Ended);
                    }
                    else
                    {
                        currentHUD = null;
                    }
                    // Clears state tied to the previous trip through this screen, so Draw and
                    // Return start fresh and the how-to screen reopens on its first page.
                    oldScreen = null;
                    quitSrc = QuitSource.None;
                    howTo.CurScreen = 0;
                    changeState(TransitionState.FadeIn);
                    break;
                case TransitionState.FadeIn:
                    // When the fill has cleared, nextlevelIndex picks the next game state: a level
                    // index plays it, -1 shows credits, -4 shows the how-to screen, and any other
                    // value goes to the menu.
                    if (opacity <= 0) // fade back
                    {
                        // Puts the shared fade parameter back to 0.5 before another screen takes
                        // over.
                        fade.SetValue(0.5f);

                        if (nextlevelIndex >= 0)
                        {
                            DordeRaGame.ChangeState(GameState.Play);
                        }
                        else if (nextlevelIndex == -1)
                        {
                            DordeRaGame.ChangeState(GameState.Credits);
                        }
                        else if (nextlevelIndex == -4)
                        {
                            DordeRaGame.ChangeState(GameState.HowTo);
                        }
                        else
                        {
                            DordeRaGame.ChangeState(GameState.Menu);
                        }
                    }
                    else
                    {
                        // Keeps the destination animating while the fill clears: the new level
                        // when one was loaded, otherwise the menu when heading there.
                        if (currentLevel != null)
                        {
                            currentLevel.Update(gametime);
                        }
                        else if (nextlevelIndex == -2)
                        {
                            menuScreen.Update(gametime);
                        }
                        opacity -= 0.02f;
                    }
                    break;
            }

        }

        public void initFade()
        {
            fade.SetValue(opacity);
        }
        /// <summary>
        /// Draws a backdrop first, then one layer chosen by transState: the loss overlay, the win
        /// overlay, the quit confirmation, or the fade fill.
        /// </summary>
        public override void Draw()
        {
            // The level is skipped as backdrop while quitSrc is Pause, so the older screen is
            // drawn in its place.
            if ((currentLevel != null) && (quitSrc != QuitSource.Pause))
            {
                currentLevel.Draw(spriteBatch);
                currentHUD.Draw(spriteBatch);
            }
            else if (oldScreen != null && oldScreen != this)
            {
                oldScreen.Draw();
            }
            else if (transState == TransitionState.FadeIn)
            {
                if (nextlevelIndex == -2 && menuScreen != null)
                {
                    menuScreen.Draw();
                }
                else if (nextlevelIndex == -1)
                {
                    credits.Draw();
                }
                else if (nextlevelIndex == -4)
                {
                    howTo.Draw();
                }
            }
            if (transState == TransitionState.LossOverlay)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                
                spriteBatch.Draw(outOfTime, new Rectangle((int)outOfTimePos.X, (int)outOfTimePos.Y,
                            outOfTime.Width, outOfTime.Height), Color.White);
                
                // balls left text
                spriteBatch.DrawString(lossFont, ballsLeftTxt, ballsLeftPos, Color.White, 
                            0, new Vector2(0, lossFont.MeasureString(ballsLeftTxt).Y / 2), 
                            1, SpriteEffects.None, 0);

                // max combo text
                spriteBatch.DrawString(lossFont, maxComboTxt, maxComboPos, Color.White, 
                            0, new Vector2(0, lossFont.MeasureString(maxComboTxt).Y / 2), 
                            1, SpriteEffects.None, 0);

                // DONT MESS UP THE DRAWING ORDER
                lossButtons[currentButton].Draw(spriteBatch);
                spriteBatch.End();


                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                alphaShader.CurrentTechnique.Passes[0].Apply();
                foreach (Button b in lossButtons)
                {
                    if (!b.Selected)
                    {
                        b.Draw(spriteBatch);
                    }
                }
                spriteBatch.End();
            }
            else if (transState == TransitionState.WinOverlay)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                spriteBatch.Draw(aWinnerIsU, new Rectangle((int)outOfTimePos.X, (int)outOfTimePos.Y,
                            aWinnerIsU.Width, aWinnerIsU.Height), Color.White);

                // time left text
                spriteBatch.DrawString(lossFont, timeLeftTxt, timeLeftPos, Color.White,
                            0, new Vector2(0, lossFont.MeasureString(timeLeftTxt).Y / 2),
                            1, SpriteEffects.None, 0);

                // max combo text
                spriteBatch.DrawString(lossFont, maxComboTxt, maxComboPos, Color.White,
                            0, new Vector2(0, lossFont.MeasureString(maxComboTxt).Y / 2),
                            1, SpriteEffects.None, 0);

                // DONT MESS UP THE DRAWING ORDER
                winButtons[currentButton].Draw(spriteBatch);
                spriteBatch.End();


                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                alphaShader.CurrentTechnique.Passes[0].Apply();
                foreach (Button b in winButtons)
                {
                    if (!b.Selected)
                    {
                        b.Draw(spriteBatch);
                    }
                }
                spriteBatch.End();
            }
            else if (transState == TransitionState.QuitOverlay)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                alphaShader.CurrentTechnique.Passes[0].Apply();

                // The black fill goes through the shader at the current fade value, which darkens
                // the scene behind the confirmation box.
                spriteBatch.Draw(this.fill2, new Rectangle(0, 0, DordeRaGame.GraphicsDevice.Viewport.Width,
                                                                 DordeRaGame.GraphicsDevice.Viewport.Height),
                                                                 Color.White);

                spriteBatch.End();

                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                spriteBatch.Draw(quitOverlay, new Rectangle((int)quitPos.X, (int)quitPos.Y,
                                                quitOverlay.Width, quitOverlay.Height),
                                                Color.White);

                // currentButton can still be 2 from a three-button overlay, while this list has
                // two buttons. Math.Min keeps the index in range.
                quitButtons[Math.Min(currentButton, quitButtons.Count - 1)].Draw(spriteBatch);
                spriteBatch.End();

                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                alphaShader.CurrentTechnique.Passes[0].Apply();
                foreach (Button b in quitButtons)
                {
                    if (!b.Selected)
                    {
                        b.Draw(spriteBatch);
                    }
                }
                spriteBatch.End();
            }
            else
            {
                // Fade branch: the fill is drawn at the current opacity, and fade is set back to
                // 0.5 afterward so the overlays and other users of the shader see that value.
                fade.SetValue(opacity);
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                alphaShader.CurrentTechnique.Passes[0].Apply();

                spriteBatch.Draw(this.fill, new Rectangle(0, 0, DordeRaGame.GraphicsDevice.Viewport.Width,
                                                                 DordeRaGame.GraphicsDevice.Viewport.Height),
                                                                 Color.White);
                // The loading graphic only appears when the screen is nearly covered (0.95 or
                // more) and the destination is a level.
                if (opacity >= 0.95 && nextlevelIndex >= 0)
                {
                    spriteBatch.Draw(loadingGraphic, loadingPos,
                             new Rectangle(0, 0, loadingGraphic.Width, loadingGraphic.Height), Color.White,
                                 0, new Vector2(loadingGraphic.Width / 2 + 1, loadingGraphic.Height / 2 + 1), 1,
                                 SpriteEffects.None, 0);
                }
                spriteBatch.End();
                fade.SetValue(0.5f);
            }

        }

        /// <summary>
        /// Wraps the selection in both directions. With three buttons, option 3 gives 3 % 3 = 0.
        /// Option -1 gives -1 in C#, so the check below turns it into 2, the last button.
        /// </summary>
        private void SelectOption(int option, List<Button> buttons)
        {
            currentButton = option % buttons.Count;
            if (currentButton < 0)
            {
                currentButton = buttons.Count - 1;
            }

        }
    }
}
