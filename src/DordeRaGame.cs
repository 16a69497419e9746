using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    /// <summary>
    /// The game itself: starts everything, owns what the screens share (reached statically), and
    /// switches the current screen through ChangeState.
    /// </summary>
    public class DordeRaGame : Microsoft.Xna.Framework.Game
    {
        #region Fields

        private const string SETTINGS_FILE = "Settings.xml";

        /// <summary>
        /// The one running game, for the static members that need it.
        /// </summary>
        private static DordeRaGame game;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        private Screen currentScreen;
        /// <summary>
        /// The screen of the level being played, kept so Return can go back to it after a pause.
        /// </summary>
        private GameScreen gameScreen;

        #endregion

        #region Properties

        public static new GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Content that lives as long as the game.
        /// </summary>
        public static ContentManager ContentManager { get; private set; }

        /// <summary>
        /// Content of the level being played; the transitioner unloads it between levels.
        /// </summary>
        public static ContentManager TransientCM { get; private set; }

        public static Settings Settings { get; private set; }

        /// <summary>
        /// The controller that pressed Start on the start screen.
        /// </summary>
        public static PlayerIndex Player { get; set; }

        public static SaveGameStorage DordeRaStorage { get; private set; }

        public static TransitionScreen Transitioner { get; private set; }

        /// <summary>
        /// The keyboard as read at the start of this frame.
        /// </summary>
        public static KeyboardState KeyboardState { get; private set; }

        public static Random Random { get; private set; }

        /// <summary>
        /// Whether the window has focus; a level pauses when it loses it.
        /// </summary>
        public static bool IsGameActive
        {
            get { return game.IsActive; }
        }

        #endregion

        #region Initialization

        public DordeRaGame()
        {
            game = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            // The gamepad helpers read the key bindings when first touched, so settings come
            // first.
            string settingsFile = Path.Combine(AppContext.BaseDirectory, SETTINGS_FILE);
            try
            {
                Settings = Settings.Load(settingsFile);
            }
            catch (Exception)
            {
                Settings = new Settings();
                Settings.Save(settingsFile);
            }
            Window.Title = Settings.WindowTitle;
            Random = new Random();
        }

        protected override void LoadContent()
        {
            GraphicsDevice = base.GraphicsDevice;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            ContentManager = Content;
            TransientCM = new ContentManager(Services, Content.RootDirectory);

            SoundManager.Initialize();
            ShaderManager.Initialize();

            DordeRaStorage = new SaveGameStorage();
            DordeRaStorage.Load();

            Transitioner = new TransitionScreen(spriteBatch, new LevelCollection(
                new string[] { "Levels\\Level1", "Levels\\Level2", "Levels\\Level3" },
                new string[] { "First Notes", "Bounce", "Crescendo" }));

            ChangeState(GameState.SplashScreen);
        }

        protected override void UnloadContent()
        {
            ShaderManager.Unload();
            SoundManager.Dispose();
        }

        #endregion

        #region Update and Draw

        protected override void Update(GameTime gameTime)
        {
            KeyboardState = Keyboard.GetState();
            // Level input events are only raised while a level is being played.
            Level.LevelState levelState = Level.LevelState.None;
            if (currentScreen == gameScreen && gameScreen != null)
            {
                levelState = gameScreen.CurrentLevel.CurrentState;
            }
            XInputHelper.Update(this, KeyboardState, levelState);
            SoundManager.Update(gameTime);
            currentScreen.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(46, 46, 46));
            currentScreen.Draw();

            base.Draw(gameTime);
        }

        #endregion

        /// <summary>
        /// Switches the current screen for the given state.
        /// </summary>
        public static void ChangeState(GameState state)
        {
            Screen oldScreen = game.currentScreen;
            switch (state)
            {
                case GameState.SplashScreen:
                    game.currentScreen = new SplashScreen(game.spriteBatch);
                    break;
                case GameState.StartScreen:
                    game.currentScreen = new StartScreen(game.spriteBatch);
                    break;
                case GameState.Menu:
                    game.currentScreen = Transitioner.getMainMenu();
                    break;
                case GameState.LevelMenu:
                    game.currentScreen = new LevelSelectScreen(game.spriteBatch);
                    break;
                case GameState.Options:
                    game.currentScreen = new OptionScreen(game.spriteBatch);
                    break;
                case GameState.Credits:
                    game.currentScreen = Transitioner.Credits;
                    break;
                case GameState.HowTo:
                    game.currentScreen = Transitioner.HowTo;
                    break;
                case GameState.Play:
                    game.gameScreen = new GameScreen(game.spriteBatch);
                    game.currentScreen = game.gameScreen;
                    break;
                case GameState.Transition:
                    // A level sets the transition state itself; leaving a menu fades it out.
                    Transitioner.OldScreen = oldScreen;
                    if (!(oldScreen is GameScreen) && oldScreen != Transitioner)
                    {
                        Transitioner.changeState(TransitionScreen.TransitionState.FadeOut);
                    }
                    game.currentScreen = Transitioner;
                    break;
                case GameState.Quit:
                    // The confirmation is drawn over the screen being left.
                    Transitioner.OldScreen = oldScreen;
                    Transitioner.changeState(TransitionScreen.TransitionState.QuitOverlay);
                    game.currentScreen = Transitioner;
                    break;
                case GameState.Return:
                    game.currentScreen = game.gameScreen;
                    break;
                case GameState.Ended:
                    game.Exit();
                    break;
            }
        }

        /// <summary>
        /// Blends linearly from one colour to the other; amount 0 gives from and 1 gives to.
        /// </summary>
        public static Color ColorLerp(Color from, Color to, float amount)
        {
            return Color.Lerp(from, to, amount);
        }
    }
}
