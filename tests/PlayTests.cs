/*
 * Each test starts a level by forcing the menu and then a transition to a chosen level number. It
 * then drives the level with keys held over real frames and reads private state of the level, its
 * springs and the transitioner by reflection. PlayToWin plays a level through by firing any spring
 * that holds a ball and otherwise launching a new one. All tests share the one game, so each one
 * begins by switching to the menu.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// Playing the levels from the keyboard: strums, frets, the goal, the timer, pause, win and
    /// loss, through the running game.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        /// <summary>
        /// The fret key of each spring colour (Settings.cs: A, B, Y, X and the triggers).
        /// </summary>
        private static readonly Keys[] FretKeys = { Keys.None, Keys.Q, Keys.W, Keys.E, Keys.R, Keys.T };

        private readonly GameFixture f;

        public PlayTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Which overlay the transitioner shows, read again from its private field on every access.
        /// </summary>
        private TransitionScreen.TransitionState TransState
        {
            get { return GameFixture.Field<TransitionScreen.TransitionState>(DordeRaGame.Transitioner, "transState"); }
        }

        /// <summary>
        /// Starts a level from the menu as the level list's buttons do.
        /// </summary>
        private Level StartLevel(int index)
        {
            f.ChangeState(GameState.Menu);
            f.Run(() =>
            {
                DordeRaGame.Transitioner.NextLevelNumber = index;
                DordeRaGame.Transitioner.LevelNumber = index;
                DordeRaGame.ChangeState(GameState.Transition);
            });
            // 300 stepped frames give the transition five seconds of game time to bring up the
            // level.
            Assert.True(f.Until(() => f.Current is GameScreen, 300));
            return ((GameScreen)f.Current).CurrentLevel;
        }

        private static FiringEnviromod[] Springs(Level level)
        {
            EnviromodManager mods = GameFixture.Field<EnviromodManager>(level, "envModManager");
            // Only the springs that fire balls are kept; any other env mods in the level's array
            // are dropped.
            return GameFixture.Field<Enviromod[]>(mods, "enviromods").OfType<FiringEnviromod>().ToArray();
        }

        private static int Held(FiringEnviromod spring)
        {
            // The number of balls a spring has caught and not yet fired.
            return GameFixture.Field<Queue<Ball>>(spring, "capturedBalls").Count;
        }

        /// <summary>
        /// Up, with the given frets held.
        /// </summary>
        private void Strum(params Keys[] frets)
        {
            // Through Press, the keys are held for a single frame after the ten-frame input delay,
            // then released for one more frame.
            f.Press(frets.Append(Keys.Up).ToArray());
        }

        /// <summary>
        /// Plays as a player would: fires each spring that holds a ball, else strums a new ball.
        /// </summary>
        private void PlayToWin(Level level)
        {
            FiringEnviromod[] springs = Springs(level);
            // At most 200 rounds, stopping once the level leaves Play. A firing round takes 12
            // frames and a launching round 32, so the cap bounds the run to 6400 frames.
            for (int i = 0; i < 200 && level.CurrentState == Level.LevelState.Play; i++)
            {
                // The first spring holding a ball is fired with its colour's fret key. Only when
                // no spring holds a ball is a new ball launched, followed by 20 frames for it to
                // travel.
                FiringEnviromod full = springs.FirstOrDefault(s => Held(s) > 0);
                if (full != null)
                {
                    Strum(FretKeys[(int)full.Color]);
                }
                else
                {
                    Strum();
                    f.Frames(20);
                }
            }
            // The win overlay must appear within 10 frames of the loop ending, so leaving Play any
            // other way fails here.
            Assert.True(f.Until(() => TransState == TransitionScreen.TransitionState.WinOverlay, 10));
        }

        [Fact]
        public void StrumLaunchesFretFiresSpringsGoalCountsAndBackRemovesFreeBalls()
        {
            Level level = StartLevel(0);
            BallManager balls = GameFixture.Field<BallManager>(level, "ballManager");
            FiringEnviromod green = Springs(level).Single(s => s.Color == Enviromod.EnvModColor.Green);
            FiringEnviromod red = Springs(level).Single(s => s.Color == Enviromod.EnvModColor.Red);

            Strum();
            // Press runs its frames before returning, so the ball is already in play when this
            // line checks.
            Assert.Equal(1, balls.InPlayBalls);
            Assert.True(f.Until(() => Held(green) == 1, 120));
            Strum(Keys.Q);
            // Firing empties the green spring's queue within that same Press.
            Assert.Equal(0, Held(green));
            Assert.True(f.Until(() => Held(red) == 1, 120));
            Strum(Keys.W);
            // After the red spring fires, the level's NumBalls must reach 2 within five seconds of
            // game time.
            Assert.True(f.Until(() => level.NumBalls == 2, 300));
            Cue music = GameFixture.Field<Cue>(level, "backgroundCue");
            // Only the ones digit of the integer part is compared. For example, 11.35 gives 1.35
            // after % 10, and 1 after the cast.
            Assert.Equal(1, (int)(music.GetVariable("DynamicTrack") % 10));
            // The timer has been counting down during play.
            Assert.True(level.RemainingTime < level.TotalTime);

            f.Frames(30);
            Strum();
            Assert.Equal(1, balls.InPlayBalls);
            // LeftShift is held for one frame directly, without Press's ten-frame delay, and is
            // released on the next frame.
            f.Frames(1, Keys.LeftShift);
            f.Frames(1);
            Assert.Equal(0, balls.InPlayBalls);
            // Removing free balls leaves NumBalls as it was.
            Assert.Equal(2, level.NumBalls);
        }

        [Fact]
        public void StickFlickLaunchesOnceUntilCentredAndFretsNeedNoEnvmodHandler()
        {
            StartLevel(0);
            int launches = 0;
            f.Run(() =>
            {
                GamePadHelper pad = XInputHelper.GamePads[DordeRaGame.Player];
                // Unloading the pad's handlers first means only the counter below responds to
                // launches; it returns true for each launch.
                pad.UnloadEventHandlers();
                pad.AddBallLaunchEventHandler(up => { launches++; return true; });
            });
            // Ten idle frames pass before the first flick, matching the input delay that Press
            // waits out.
            f.Frames(10);

            // V pushes the stick up; rolling it to X without centring fires nothing more, even
            // though the other players' sticks are centred.
            f.Frames(1, Keys.V);
            f.Frames(1, Keys.X);
            Assert.Equal(1, launches);
            // Two frames with no key held return the stick to centre, which lets the next flick
            // count again.
            f.Frames(2);
            f.Frames(1, Keys.X);
            Assert.Equal(2, launches);

            // With a fret held, the Up strum raises no launch event, and nothing fails even though
            // the env-mod handlers were unloaded.
            f.Frames(1, Keys.Q, Keys.Up);
            Assert.Equal(2, launches);
        }

        [Fact]
        public void PauseStopsTimerAndMusicAndItsMenuResumesResetsAndQuits()
        {
            Level level = StartLevel(0);
            Cue music = GameFixture.Field<Cue>(level, "backgroundCue");
            f.Frames(10);

            f.Press(Keys.P);
            Assert.Equal(Level.LevelState.Pause, level.CurrentState);
            Assert.True(music.IsPaused);
            double time = level.RemainingTime;
            f.Frames(30);
            // Compared exactly: thirty paused frames must not change the remaining time at all.
            Assert.Equal(time, level.RemainingTime);

            f.Press(Keys.Enter);
            Assert.Equal(Level.LevelState.Play, level.CurrentState);
            Assert.True(music.IsPlaying);
            f.Press(Keys.P);
            // W, the B fret, backs out of the pause menu into play; the second P below also
            // unpauses.
            f.Press(Keys.W);
            Assert.Equal(Level.LevelState.Play, level.CurrentState);
            f.Press(Keys.P);
            f.Press(Keys.P);
            Assert.Equal(Level.LevelState.Play, level.CurrentState);

            // Losing focus pauses too.
            f.SetActive(false);
            // A single frame without focus is enough for the level to pause.
            f.Frames(1);
            f.SetActive(true);
            Assert.Equal(Level.LevelState.Pause, level.CurrentState);

            // Quit to Arcade asks to end the game; No comes back.
            f.Press(Keys.Up);
            f.Press(Keys.Enter);
            Assert.Equal(TransitionScreen.TransitionState.QuitOverlay, TransState);
            f.Frames(1);
            Assert.Equal(-3, DordeRa.DordeRaGame.Transitioner.TmpLevelNumber);
            f.Press(Keys.Enter);
            Assert.IsType<GameScreen>(f.Current);

            // Reset reloads the same level.
            f.Press(Keys.Up);
            f.Press(Keys.Up);
            f.Press(Keys.Enter);
            // A reset builds a new Level object, so the wait is for a GameScreen whose level
            // differs from the old one.
            Assert.True(f.Until(() => f.Current is GameScreen screen && screen.CurrentLevel != level, 300));
            Assert.Equal(0, DordeRaGame.Transitioner.LevelNumber);
        }

        [Fact]
        public void WinningShowsOverlaySavesBestAndNextLevelLoadsTheNext()
        {
            Level level = StartLevel(0);
            PlayToWin(level);
            // Minutes come first in the text, so more than a minute left shows as 01:, in line
            // with the saved time above 60 seconds checked below.
            Assert.StartsWith("Time Left: 01:", GameFixture.Field<string>(DordeRaGame.Transitioner, "timeLeftTxt"));
            Assert.Equal("Max Combo: " + level.MaxStreak, GameFixture.Field<string>(DordeRaGame.Transitioner, "maxComboTxt"));

            f.Frames(50);
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is GameScreen, 300));
            Assert.Equal(1, DordeRaGame.Transitioner.LevelNumber);
            Assert.True(DordeRaGame.DordeRaStorage.GameData.lastLevelIndex >= 0);
            // A saved best above 60 seconds matches the 01: minutes shown on the overlay.
            Assert.True(DordeRaGame.DordeRaStorage.GameData.timesRemaining[0] > 60);
        }

        [Fact]
        public void WinningTheLastLevelGoesToCreditsAndMainMenuAsksFirst()
        {
            Level level = StartLevel(2);
            PlayToWin(level);

            f.Frames(50);
            // Down then Enter picks the main-menu choice, which asks before leaving. Enter on that
            // question answers No and restores the win overlay after one frame.
            f.Press(Keys.Down);
            f.Press(Keys.Enter);
            Assert.Equal(TransitionScreen.TransitionState.QuitOverlay, TransState);
            f.Press(Keys.Enter);
            f.Frames(1);
            Assert.Equal(TransitionScreen.TransitionState.WinOverlay, TransState);

            f.Frames(50);
            // With no level after index 2, the next-level choice goes to the credits.
            f.Press(Keys.Enter);
            Assert.True(f.Until(() => f.Current is CreditScreen, 300));
            Assert.Equal(2, DordeRaGame.DordeRaStorage.GameData.lastLevelIndex);
        }

        [Fact]
        public void RunningOutOfTimeShowsLossOverlayAndRetryReloadsTheLevel()
        {
            Level level = StartLevel(1);
            HUD hud = GameFixture.Field<HUD>(f.Current, "currentHUD");
            // Feeding the HUD timer the whole level time at once uses it up, so the loss overlay
            // follows within a few frames.
            f.Run(() => GameFixture.Field<HUDTimer>(hud, "timer").Update(level.TotalTime));
            f.Frames(1);
            Assert.True(f.Until(() => TransState == TransitionScreen.TransitionState.LossOverlay, 5));
            Assert.Equal("Balls Left: " + level.NumBalls, GameFixture.Field<string>(DordeRaGame.Transitioner, "ballsLeftTxt"));

            f.Frames(50);
            f.Press(Keys.Enter);
            // Retry builds a new Level for the same index, 1.
            Assert.True(f.Until(() => f.Current is GameScreen screen && screen.CurrentLevel != level, 300));
            Assert.Equal(1, DordeRaGame.Transitioner.LevelNumber);
        }
    }
}
