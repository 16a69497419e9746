/*
 * Each test moves the shared game to a screen through ChangeState or the menu, presses keys with
 * the fixture's input delay, and checks which screen is current. It also checks what the private
 * cursor, button and save fields hold. OpenMenuAt moves the main menu's cursor with Down presses
 * until its private currentButton reaches the wanted index. Tests that touch process-wide state,
 * such as the Exiting event or Console output, undo it in finally blocks so later tests run
 * unaffected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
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
            // Each Down press takes 12 frames; the loop stops as soon as the cursor field matches.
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
            // Loading may take up to 600 frames, ten seconds of game time, before the start screen
            // accepts Enter.
            Assert.True(f.Until(() => f.Current is StartScreen start && start.loadDone, 600));
            // Set to Guitar first, so the assertions show that Enter itself sets Standard and
            // saves s.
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
            // Each row names a menu index, the screen it opens and the key that leaves that
            // screen.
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
            // The handler records the exit and cancels it, so the one game shared by all tests
            // keeps running.
            EventHandler<ExitingEventArgs> onExit = (sender, e) => { exited = true; e.Cancel = true; };
            f.Game.Exiting += onExit;
            try
            {
                OpenMenuAt(0);
                f.Press(Keys.Escape);
                Assert.IsType<TransitionScreen>(f.Current);
                // Enter on the question's first choice answers No.
                f.Press(Keys.Enter);
                Assert.True(f.Until(() => f.Current is MenuScreen, 10));

                f.Press(Keys.Escape);
                f.Press(Keys.Down);
                // Down then Enter answers Yes.
                f.Press(Keys.Enter);
                Assert.True(f.Until(() => f.Current is MenuScreen, 300));
                // Stepped frames only call Update and Draw, so a full RunOneFrame is run before
                // checking that Exiting was raised.
                f.Run(() => f.Game.RunOneFrame());
                Assert.True(exited);
            }
            finally
            {
                // Detached so that later tests neither record nor cancel exits.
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
            // The level may take up to 600 frames to enter Play after its screen appears.
            Assert.True(f.Until(() => game.CurrentLevel.CurrentState == Level.LevelState.Play, 600));

            f.Press(Keys.P);
            Assert.Equal(Level.LevelState.Pause, game.CurrentLevel.CurrentState);
            f.Press(Keys.Down);
            f.Press(Keys.Down);
            // Two Downs from the first pause item reach Quit to Menu, which asks first.
            f.Press(Keys.Enter);
            Assert.IsType<TransitionScreen>(f.Current);
            f.Press(Keys.Enter);
            // The same instance: answering No goes back to the existing level, still paused.
            Assert.Same(game, f.Current);
            Assert.Equal(Level.LevelState.Pause, game.CurrentLevel.CurrentState);

            // Enter reopens the question from the same pause item, and Down then Enter answers
            // Yes.
            f.Press(Keys.Enter);
            f.Press(Keys.Down);
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));
        }
            [Fact]
        public void LevelListShowsSavedBestsLocksLaterLevelsWrapsAndStarts()
        {
            // Save data for one cleared level: combo 7 and 75.25 s left, with lastLevelIndex 0.
            f.Run(() => DordeRaGame.DordeRaStorage.GameData = new SaveGame
            {
                contType = "s", lastLevelIndex = 0, combos = new[] { 7 }, timesRemaining = new[] { 75.25f }
            });
            f.ChangeState(GameState.LevelMenu);
            LevelSelectScreen screen = Assert.IsType<LevelSelectScreen>(f.Current);
            List<Button> rows = GameFixture.Field<List<Button>>(screen, "buttons");

            // 75.25 s is shown as minutes, seconds and hundredths: 1 minute, 15 seconds and 25
            // hundredths give 01:15:25.
            Assert.Equal(new[] { "01:15:25", "7", "First Notes" }, GameFixture.Field<string[]>(rows[0], "levelData"));
            // Level 1 has no saved best, so its time and combo cells are empty.
            Assert.Equal(new[] { "", "", "Bounce" }, GameFixture.Field<string[]>(rows[1], "levelData"));
            // With lastLevelIndex 0, levels 0 and 1 can be chosen, so maxSelectable is 2.
            Assert.Equal(2, GameFixture.Field<int>(screen, "maxSelectable"));
            f.Press(Keys.Up);
            // Up from the first row wraps to the last selectable row, index 1, and Down wraps back
            // to 0.
            Assert.Equal(1, GameFixture.Field<int>(screen, "currentButton"));
            f.Press(Keys.Down);
            Assert.Equal(0, GameFixture.Field<int>(screen, "currentButton"));
            f.Press(Keys.Down);

            // The second Down left the cursor on row 1, so Enter starts level 1.
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is GameScreen, 300));
            Assert.Equal(1, DordeRaGame.Transitioner.LevelNumber);
        }

        [Fact]
        public void OptionsGuitarAndControllerButtonsSetAndSaveTheControllerType()
        {
            f.ChangeState(GameState.Options);
            OptionScreen screen = Assert.IsType<OptionScreen>(f.Current);
            // Presses Up until the first button, the guitar choice, is selected, since the cursor
            // may start elsewhere.
            while (GameFixture.Field<int>(screen, "currentButton") != 0)
            {
                f.Press(Keys.Up);
            }
            f.Press(Keys.Enter);
            Assert.IsType<MenuScreen>(f.Current);
            Assert.Equal(Settings.ControllerType.Guitar, DordeRaGame.Settings.controllerType);
            Assert.Equal("g", DordeRaGame.DordeRaStorage.GameData.contType);

            f.ChangeState(GameState.Options);
            // Reopening the screen puts the cursor back on button 0.
            Assert.Equal(0, GameFixture.Field<int>(f.Current, "currentButton"));
            f.Press(Keys.Down);
            f.Press(Keys.Enter);
            Assert.Equal(Settings.ControllerType.Standard, DordeRaGame.Settings.controllerType);
            Assert.Equal("s", DordeRaGame.DordeRaStorage.GameData.contType);
        }

        [Fact]
        public void HowToPagesWithAAndBAndLeavesAtEitherEnd()
        {
            // The page is reset to 0 before opening, so the page counts below start from the first
            // page.
            f.Run(() => DordeRaGame.Transitioner.HowTo.CurScreen = 0);
            f.ChangeState(GameState.HowTo);
            HowToScreen howTo = Assert.IsType<HowToScreen>(f.Current);
            // Q, the A fret, moves one page forward, and W, the B fret, moves one page back.
            f.Press(Keys.Q);
            f.Press(Keys.Q);
            f.Press(Keys.Q);
            Assert.Equal(3, howTo.CurScreen);
            f.Press(Keys.W);
            Assert.Equal(2, howTo.CurScreen);
            f.Press(Keys.Q);
            f.Press(Keys.Q);
            // From page 2, two more forward presses pass the last page, 3, and leave to the menu.
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));

            f.ChangeState(GameState.HowTo);
            // Reopening starts again at page 0, where W leaves instead of paging back.
            Assert.Equal(0, howTo.CurScreen);
            f.Press(Keys.W);
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));
        }

        [Fact]
        public void CreditsPlayTheirMusicUntilLeft()
        {
            f.ChangeState(GameState.Credits);
            Cue music = GameFixture.Field<Cue>(f.Current, "creditsMusicCue");
            Assert.True(music.IsPlaying);

            f.Press(Keys.Q);
            // The music is checked one frame after Q has been released.
            f.Frames(1);
            Assert.False(music.IsPlaying);
            Assert.True(f.Until(() => f.Current is MenuScreen, 300));
        }

        [Fact]
        public void BuyFullGameWithNobodySignedInShowsTheMessageAndBuysNothing()
        {
            OpenMenuAt(5);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured only around the Enter press, and is restored in finally
            // so later tests write to the real console.
            Console.SetOut(output);
            try
            {
                f.Press(Keys.Enter);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Not Signed in.", output.ToString());
            Assert.DoesNotContain("marketplace", output.ToString());
            // Still in trial mode, so nothing was bought.
            Assert.True(Guide.IsTrialMode);
            Assert.IsType<MenuScreen>(f.Current);
        }
    }
}
