/*
 * Gameplay screen that takes its level and HUD from the shared transitioner. Each frame it updates
 * the level first, then updates the HUD during play or the pause menu while paused. Drawing puts
 * the HUD or the pause menu over the level. The constructor also sets the controller type from the
 * stored game data.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class GameScreen : Screen
    {
        #region Fields

        private Level currentLevel;

        private HUD currentHUD;

        #endregion

        #region Properties

        public Level CurrentLevel
        {
            get { return currentLevel; }
        }

        #endregion

        #region Constructor

        private PauseMenu pauseMenu;

        public GameScreen(SpriteBatch spriteBatch)
            : base(spriteBatch)
        {
            // Only "s" and "g" change the setting; any other stored value leaves the controller
            // type as it was.
            string contType = DordeRaGame.DordeRaStorage.GameData.contType;
            if (contType == "s")
            {
                DordeRaGame.Settings.controllerType = Settings.ControllerType.Standard;
            }
            else if (contType == "g")
            {
                DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;
            }
            currentLevel = DordeRaGame.Transitioner.getLevel();
            currentHUD = DordeRaGame.Transitioner.getHUD();
            pauseMenu = new PauseMenu(currentLevel);
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            // The level updates first, so the switch below sees the state this update has just
            // produced.
            currentLevel.Update(gameTime);

            switch (currentLevel.CurrentState)
            {
                case Level.LevelState.Play:
                    currentHUD.Update(gameTime);
                    break;
                case Level.LevelState.Pause:
                    pauseMenu.Update(gameTime);
                    break;
            }
        }

        public override void Draw()
        {
            // The level is drawn first so that whichever overlay is drawn after it lands on top.
            currentLevel.Draw(spriteBatch);

            if (currentLevel.CurrentState != Level.LevelState.Pause)
            {
                currentHUD.Draw(spriteBatch);
            }
            else if (currentLevel.CurrentState == Level.LevelState.Pause)
            {
                pauseMenu.Draw(spriteBatch);
            }
        }

        #endregion
    }
}
