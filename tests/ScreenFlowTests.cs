using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// The screens DordeRaGame switches between, driven by the keys Settings binds.
    /// </summary>
    [Collection("Game")]
    public class ScreenFlowTests
    {
        private readonly GameFixture f;

        public ScreenFlowTests(GameFixture fixture)
        {
            f = fixture;
        }

        private MenuScreen OpenMenuAt(int button)
        {
            f.ChangeState(GameState.Menu);
            MenuScreen menu = Assert.IsType<MenuScreen>(f.Current);
            while (GameFixture.Field<int>(menu, "currentButton") != button)
            {
                f.Press(Keys.Down);
            }
            return menu;
        }

        [Fact]
        public void SplashThenStartScreenEnterOpensMenuWithStandardControls()
        {
            f.ChangeState(GameState.SplashScreen);
            Assert.True(f.Until(() => f.Current is StartScreen start && start.loadDone, 600));
            DordeRaGame.Settings.controllerType = Settings.ControllerType.Guitar;

            f.Press(Keys.Enter);

            Assert.IsType<MenuScreen>(f.Current);
            Assert.Equal(PlayerIndex.One, DordeRaGame.Player);
            Assert.Equal(Settings.ControllerType.Standard, DordeRaGame.Settings.controllerType);
            Assert.Equal("s", DordeRaGame.DordeRaStorage.GameData.contType);
        }

        [Theory]
        [InlineData(1, typeof(LevelSelectScreen), Keys.Escape)]
        [InlineData(2, typeof(OptionScreen), Keys.W)]
        [InlineData(3, typeof(HowToScreen), Keys.LeftShift)]
        [InlineData(4, typeof(CreditScreen), Keys.W)]
        public void MenuButtonOpensItsScreenAndBackReturns(int button, Type screen, Keys back)
        {
            OpenMenuAt(button);

            f.Press(Keys.Enter);
            Assert.True(f.Until(() => screen.IsInstanceOfType(f.Current), 300));

            f.Press(back);
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));
        }

        [Fact]
        public void NewGameLoadsTheFirstLevel()
        {
            OpenMenuAt(0);

            f.Press(Keys.Enter);

            Assert.True(f.Until(() => f.Current is GameScreen, 300));
            Assert.Equal(0, DordeRaGame.Transitioner.LevelNumber);
        }

        [Fact]
        public void QuitConfirmationNoReturnsToMenuAndYesEndsTheGame()
        {
            bool exited = false;
            EventHandler<ExitingEventArgs> onExit = (sender, e) => { exited = true; e.Cancel = true; };
            f.Game.Exiting += onExit;
            try
            {
                OpenMenuAt(0);
                f.Press(Keys.Escape);
                Assert.IsType<TransitionScreen>(f.Current);
                f.Press(Keys.Enter);
                Assert.True(f.Until(() => f.Current is MenuScreen, 10));

                f.Press(Keys.Escape);
                f.Press(Keys.Down);
                f.Press(Keys.Enter);
                Assert.True(f.Until(() => f.Current is MenuScreen, 300));
                f.Run(() => f.Game.RunOneFrame());
                Assert.True(exited);
            }
            finally
            {
                f.Game.Exiting -= onExit;
            }
        }

        [Fact]
        public void PauseQuitToMenuNoReturnsToPausedLevelYesGoesToMenu()
        {
            OpenMenuAt(0);
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is GameScreen, 300));
            GameScreen game = (GameScreen)f.Current;
            Assert.True(f.Until(() => game.CurrentLevel.CurrentState == Level.LevelState.Play, 600));

            f.Press(Keys.P);
            Assert.Equal(Level.LevelState.Pause, game.CurrentLevel.CurrentState);
            f.Press(Keys.Down);
            f.Press(Keys.Down);
            f.Press(Keys.Enter);
            Assert.IsType<TransitionScreen>(f.Current);
            f.Press(Keys.Enter);
            Assert.Same(game, f.Current);
            Assert.Equal(Level.LevelState.Pause, game.CurrentLevel.CurrentState);

            f.Press(Keys.Enter);
            f.Press(Keys.Down);
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));
        }
    }
}
