/*
 * Runs one level. The constructor builds the launchers, the BallManager, the envmod manager, the
 * goal and the background visuals, and Update dispatches each frame on the level state. Play
 * handles input, goal checks, ball physics and zoom-out, while the end states keep simulating
 * without input. BallManager calls back into CheckCues, ChangeBackgroundBars,
 * ChangeBackgroundColor and BallCountTimerCheck, so the music variable and the background react to
 * launches, lost balls and goals. The static LevelWidth and LevelHeight hold the world bounds that
 * BallManager tests balls against, and each new Level overwrites them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public class Level
    {
        /// <summary>
        /// Seconds the background takes to blend into the next color. DrawPlay divides
        /// backgroundColorTimer by this to get the blend fraction.
        /// </summary>
        private const float BACKGROUND_COLOR_TIME = 0.5f;
        /// <summary>
        /// Used as the modulus for color indices, so it must match the number of entries the
        /// constructor fills in.
        /// </summary>
        private const int NUM_BACKGROUND_COLORS = 5;
        private const int NUM_BARS = 32;

        //WARNING: do not touch unless you understand physics well!
        const float friction = 0.5f; //lower = more air resistance
        /// <summary>
        /// Zoom-out starts when a scaled envmod or goal coordinate reaches this fraction of the
        /// viewport. On a 1280-wide viewport that is 1120.
        /// </summary>
        const float scaleThreshold = 0.875f; //lower = zoom out early
        /// <summary>
        /// Each zoom step subtracts this times the larger level dimension. For a level 5000 wide,
        /// that is 0.02 per frame.
        /// </summary>
        const float scaleOutRate = 0.000004f;
        const float ballDelay = 100f;
        
        /// <summary>
        /// Filled in by the first Level constructed and shared by every later Level.
        /// </summary>
        static Color[] BACKGROUND_COLORS; 

        /// <summary>
        /// Static so BallManager can test the world edges without a Level reference.
        /// </summary>
        static int levelWidth;
        public static int LevelWidth
        {
            get { return levelWidth; }
        }

        static int levelHeight;
        
        public static int LevelHeight
        {
            get { return levelHeight; }
        }

        #region Fields

        string levelName;

        BallManager ballManager;
        Goal goal;

        EnviromodManager envModManager;

        /// <summary>
        /// Update uses this to choose which per-frame branch runs.
        /// </summary>
        LevelState currentState;

        /// <summary>
        /// The ball count at the start. Only CheckGoal removes balls without replacing them, so
        /// totalBalls minus NumBalls is the number of balls that have finished at the goal.
        /// </summary>
        int totalBalls;
        /// <summary>
        /// Draw and zoom scale. It starts at 1 and is only ever decreased, by the zoom-out checks.
        /// </summary>
        float scale;

        // Intials
        int totalTime;
        double remainingTime;

        Cue backgroundCue;

        /// <summary>
        /// Streak thresholds. CheckCues counts how many leading entries the streak has reached.
        /// </summary>
        int[] comboCounts;
		/// <summary>
		/// Thresholds on the number of finished balls, counted the same way as comboCounts.
		/// </summary>
		int[] ballCounts;
		/// <summary>
		/// Indexed by the ball-count track, which can equal ballCounts.Length, so it needs at least
		/// one more entry than ballCounts.
		/// </summary>
		int[] maxComboLevels;
		/// <summary>
		/// Indexed by the integer part of DynamicTrack modulo 10 in BallCountTimerCheck.
		/// </summary>
		int[] ballCountTransitions;

        /// <summary>
        /// The color being blended from; DrawPlay blends toward the next index, wrapping from 4
        /// back to 0.
        /// </summary>
        int currentBackgroundColor;
        Texture2D backgroundBar;
        /// <summary>
        /// One alpha per bar; ten black bars stacked down the screen.
        /// </summary>
        float[] backgroundBarAlpha;
        Effect backgroundBarFade;
        /// <summary>
        /// Counts up from 0 after each color change and stops advancing once it reaches
        /// BACKGROUND_COLOR_TIME.
        /// </summary>
        float backgroundColorTimer;

        float cueTimerLength;

        /// <summary>
        /// Non-null while a ball-count transition runs. CheckCues then adds 10 to DynamicTrack, and
        /// the expiry callback clears it.
        /// </summary>
        BallCountTransitionTimer ballCountTimer;

        /// <summary>
        /// Raised by the Back button and passed to a single BallManager.Update, after which
        /// UpdatePlay clears it.
        /// </summary>
        bool removeFreeBalls;
        /// <summary>
        /// Last frame's pad connection. It starts false, so a pad already connected at the start
        /// does not pause the game.
        /// </summary>
        bool padWasConnected;

        #endregion

        #region Properties

        /// <summary>
        /// These properties read live values from the BallManager rather than holding copies.
        /// </summary>
        public int NumBalls
        {
            get { return ballManager.NumBalls; }
        }

        public int TotalBalls
        {
            get { return totalBalls; }
        }

        public int InPlayBalls
        {
            get { return ballManager.InPlayBalls; }
        }

        public int StreakCount
        {
            get { return ballManager.StreakCount; }
        }

        public int ActiveCombos
        {
            get { return ballManager.ActiveCombos; }
        }

        public int TotalTime
        {
            get { return totalTime; }
        }

        public double RemainingTime
        {
            get { return remainingTime; }
            set { remainingTime = value; }
        }

        public string LevelName
        {
            get { return levelName; }
        }

        public LevelState CurrentState
        {
            get { return currentState; }
        }

        public int MaxStreak
        {
            get { return ballManager.MaxStreak; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The level class loads all content for a level, including
        /// the selected envmod,
        /// and the ball and obstacle information. The goal cannot be
        /// changed and is associated to each level.
        /// </summary>
        public Level(string levelName, string envModName, string goalName, 
            string launcherName, int numBalls, int totalTime, int levelWidth, int levelHeight, 
            Vector2[] launcherPositions, Vector2[] launchVects, float[] launchDelays,
            Vector2 goalPos, float goalGravity, float goalActDistance,
            string backgroundCue, string strumUpCue, string strumDownCue, string collideCue,
            float cueTimerLength,
            int[] comboCounts, int[] ballCounts, int[] maxComboCounts,
            int[] ballCountTransitions)
        {
            // Loads the level name
            this.levelName = levelName;
            // The level starts directly in Play; the Setup state is reached only through
            // ChangeState.
            currentState = LevelState.Play;

            //init the launchers
            BallLauncher[] launchers = new BallLauncher[launcherPositions.Length];
            // The launcher arrays are parallel. Their count comes from launcherPositions, so
            // launchVects and launchDelays need at least as many entries. Index i becomes the
            // launcher index that BallManager.BallLaunched uses to pick the velocity and position.
            for (int i=0; i<launchers.Length; i++)
            {
                launchers[i] = new BallLauncher(launcherName, strumUpCue, strumDownCue,
                    launcherPositions[i], launchVects[i], launchDelays[i], i);

            }
            //init the ball manager
            ballManager = new BallManager(numBalls, launchers, this, collideCue);
            totalBalls = numBalls;

            // Loads the total time
            this.totalTime = totalTime;
            remainingTime = totalTime;

            // Load the envmods
            EnviromodFactory.PopulateNoteEdges();
            // Loaded through the transient content manager by asset name, as a ready-built
            // EnviromodManager.
            envModManager = DordeRaGame.TransientCM.Load<EnviromodManager>(envModName);
            // Wires envmod captures into BallManager.UpdateStreak, so they raise the streak and
            // the max streak.
            envModManager.Callback = new StreakCallback(ballManager.UpdateStreak);

            // Load the goal (cannot be changed.)
            goal = new Goal(goalName, goalGravity, goalActDistance, goalPos);

            // Start it at normal size
            scale = 1;
           
            // Load the width and height
            Level.levelWidth = levelWidth;
            Level.levelHeight = levelHeight;

            // Load audio cue
            this.backgroundCue = SoundManager.GetCue(backgroundCue);
            this.cueTimerLength = cueTimerLength;

            this.comboCounts = comboCounts;
            this.ballCounts = ballCounts;
            this.maxComboLevels = maxComboCounts;
            this.ballCountTransitions = ballCountTransitions;

            removeFreeBalls = false;

            // Background bars
            backgroundBar = new Texture2D(DordeRaGame.GraphicsDevice, DordeRaGame.GraphicsDevice.Viewport.Width,
                DordeRaGame.GraphicsDevice.Viewport.Height / 10);
            // One color per pixel. On a 1280x720 viewport the bar is 1280x72, giving 92160
            // entries.
            Color[] backgroundBarColors = new Color[backgroundBar.Width * backgroundBar.Height];
            for (int i = 0; i < backgroundBar.Width * backgroundBar.Height; ++i)
            {
                backgroundBarColors[i] = Color.Black;
            }
            backgroundBar.SetData<Color>(backgroundBarColors);
            // Ten bars, each a tenth of the viewport height, cover the screen top to bottom.
            backgroundBarAlpha = new float[10];

            for (int i = 0; i < backgroundBarAlpha.Length; ++i)
            {
                // Initial alphas fall in [0, 0.5); later calls to ChangeBackgroundBars use [0.1,
                // 0.5).
                backgroundBarAlpha[i] = (float)DordeRaGame.Random.NextDouble() / 2;
            }
            backgroundBarFade = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");

            // Background color
            currentBackgroundColor = 0;
            backgroundColorTimer = 0.0f;

            // Only the first Level fills this static palette.
            if (BACKGROUND_COLORS == null)
            {
                BACKGROUND_COLORS = new Color[NUM_BACKGROUND_COLORS];
                BACKGROUND_COLORS[0] = new Color(46, 46, 46);
                BACKGROUND_COLORS[1] = new Color(114, 84, 163);
                BACKGROUND_COLORS[2] = new Color(84, 163, 160);
                BACKGROUND_COLORS[3] = new Color(125, 163, 84);
                BACKGROUND_COLORS[4] = new Color(163, 84, 84);
            }
        }

        #endregion

        public void Update(GameTime gameTime)
        {
            // Losing window focus pauses the level, but only when it is not already paused.
            if (!DordeRaGame.IsGameActive && currentState != LevelState.Pause)
            {
                ChangeState(LevelState.Pause);
            }

            // A pad pulled out pauses once, like lost focus; a player on the keyboard has no pad
            // connected at all and plays on.
            bool padConnected = XInputHelper.GamePads[DordeRaGame.Player].State.IsConnected;
            // Only the connected-to-disconnected transition pauses.
            if (padWasConnected && !padConnected)
            {
                ChangeState(LevelState.Pause);
            }
            padWasConnected = padConnected;

            // UpdateSetup does nothing, so Setup only checks input.
            if (currentState == LevelState.Setup)
            {
                ProcessInput(gameTime);
                UpdateSetup(gameTime);
            }
            else if (currentState == LevelState.Play)
            {
                ProcessInput(gameTime);
                UpdatePlay(gameTime);
            }
            else if (currentState != LevelState.Pause)
            {
                // Won, Lost, Quit and None keep the balls and envmods moving behind the
                // transition. Pause falls through every branch, so nothing advances while paused.
                UpdateTrans(gameTime);
            }
        }

        #region Setup

        private void UpdateSetup(GameTime gameTime)
        {
        }

        #endregion

        #region Play

        private void UpdatePlay(GameTime gameTime)
        {
            // This is a cheap hack to set the game track to the first track if someone gets stuck
            if (!backgroundCue.IsPlaying)
            {
                // If the music has stopped, it restarts and DynamicTrack drops back to 0 until the
                // next CheckCues call sets it again.
                backgroundCue.Play();
                backgroundCue.SetVariable("DynamicTrack", 0);
            }

            if (ballCountTimer != null)
            {
                ballCountTimer.Update(gameTime.ElapsedGameTime.TotalSeconds);
            }

            // CheckGoal runs before the ball update. It returns true once the ball list is empty,
            // which switches the level to Won; the rest of this frame still runs.
            if (ballManager.CheckGoal(goal, (float)gameTime.ElapsedGameTime.TotalSeconds))
            {
                ChangeState(LevelState.Won);
            }
            goal.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            // The Back request reaches the ball update exactly once and is then cleared.
            ballManager.Update(gameTime, envModManager, scale, removeFreeBalls);
            removeFreeBalls = false;

            envModManager.Update(gameTime);

            // Zooms out while the farthest scaled envmod or goal coordinate reaches the threshold.
            // With a 1280-wide viewport and MaxPosition.X 1200, the test holds at scale 1 (1200 ≥
            // 1120). It keeps shrinking each frame until 1200 times scale falls below 1120, at a
            // scale of about 0.933.
            if (DordeRaGame.GraphicsDevice.Viewport.Width * scaleThreshold <= Math.Max(envModManager.MaxPosition.X * scale, goal.Position.X * scale) || 
                DordeRaGame.GraphicsDevice.Viewport.Height * scaleThreshold <= Math.Max(envModManager.MaxPosition.Y * scale, goal.Position.Y * scale))
            {
                scale -= scaleOutRate * Math.Max(LevelHeight, LevelWidth);
            }

            // The timer can overshoot BACKGROUND_COLOR_TIME by one frame, then freezes until
            // ChangeBackgroundColor resets it.
            if (backgroundColorTimer >= 0 && backgroundColorTimer < BACKGROUND_COLOR_TIME)
            {
                backgroundColorTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            ShaderManager.Update(gameTime);
        }

        #endregion

        #region Transitions

        /// <summary>
        /// Mirrors UpdatePlay without input, goal finishing, the music restart or ball removal. Its
        /// zoom test looks only at the envmods, not the goal.
        /// </summary>
        private void UpdateTrans(GameTime gameTime)
        {
            if (ballCountTimer != null)
            {
                ballCountTimer.Update(gameTime.ElapsedGameTime.TotalSeconds);
            }

            goal.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            ballManager.Update(gameTime, envModManager, scale, false);
            envModManager.Update(gameTime);

            if (DordeRaGame.GraphicsDevice.Viewport.Width * scaleThreshold <= envModManager.MaxPosition.X * scale ||
                DordeRaGame.GraphicsDevice.Viewport.Height * scaleThreshold <= envModManager.MaxPosition.Y * scale)
            {
                scale -= scaleOutRate * Math.Max(LevelHeight, LevelWidth);
            }

            if (backgroundColorTimer >= 0 && backgroundColorTimer < BACKGROUND_COLOR_TIME)
            {
                backgroundColorTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            ShaderManager.Update(gameTime);
        }

        #endregion

        /// <summary>
        /// Changes the state of the level.
        /// </summary>
        public void ChangeState(LevelState levelState)
        {
            // Pausing only pauses the music; ProcessInput resumes through a later ChangeState
            // call.
            if (levelState == LevelState.Pause)
            {
                //Pause all background music
                if (backgroundCue.IsPlaying)
                {
                    backgroundCue.Pause();
                }
            }
            else if (levelState == LevelState.Lost)
            {
                // Won, Lost and Quit all stop the music and hand control to the transition screen
                // with the matching outcome.
                SoundManager.Stop(backgroundCue);
                DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.Loss);
                DordeRaGame.ChangeState(GameState.Transition);
            }
            else if (levelState == LevelState.Quit)
            { 
                SoundManager.Stop(backgroundCue);
                DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.QuitToMenu);
                DordeRaGame.ChangeState(GameState.Transition);
            }
            else if (levelState == LevelState.Won)
            {
                SoundManager.Stop(backgroundCue);
                DordeRaGame.Transitioner.changeState(TransitionScreen.TransitionState.Won);
                DordeRaGame.ChangeState(GameState.Transition);
            }
            else if (currentState == LevelState.Pause)
            {
                //Resume all background music
                backgroundCue.Resume();
            }

            // The new state is stored only after the branches above, so the resume branch still
            // sees the previous state.
            currentState = levelState;
        }

        /// <summary>
        /// Processes the input given by the gamepad.
        /// </summary>
        private void ProcessInput(GameTime gameTime)
        {
            // Don't allow users to mess with level setup.
            if (currentState == LevelState.Setup)
            {
                // Input is ignored during Setup.
                return;
            }

            if (currentState == LevelState.Play)
            {
                // Start pauses the level and plays the click sound.
                if (XInputHelper.GamePads[DordeRaGame.Player].StartPressed)
                {
                    ChangeState(LevelState.Pause);
                    Cue click = SoundManager.GetCue("pause");
                    click.Play();
                }

                // Removing all balls in play
                if (XInputHelper.GamePads[DordeRaGame.Player].BackPressed)
                {
                    // Back only raises a flag; UpdatePlay acts on it in the same frame's ball
                    // update.
                    removeFreeBalls = true;
                }
            }
            else if (currentState == LevelState.Pause)
            {
                // Going back to play
                if (XInputHelper.GamePads[DordeRaGame.Player].StartPressed)
                {
                    ChangeState(LevelState.Play);
                    Cue click = SoundManager.GetCue("pause");
                    click.Play();
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (currentState == LevelState.Setup)
            {
                // Every state except Setup, including Pause and the end states, draws the full
                // play view.
                DrawSetup(spriteBatch);
            }
            else
            {
                DrawPlay(spriteBatch);
            }
        }

        /// <summary>
        /// Very similar to the play draw method, except it doesn't draw
        /// balls in motion.
        /// </summary>
        private void DrawSetup(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            
            // Ignore.
            if (goal.Position.X < DordeRaGame.GraphicsDevice.Viewport.Width / scale)
            {
                // The goal is drawn only when its X lies within the viewport in world units. At
                // width 1280 and scale 0.8, that is below 1600.
                goal.Draw(spriteBatch, scale);
            }

            envModManager.Draw(spriteBatch, scale);
            spriteBatch.End();
        }
        
        /// <summary>
        /// Later draws cover earlier ones: clear color, bars, wrapped waves, faded goal, goal and
        /// envmods, distortion waves, and finally the balls.
        /// </summary>
        private void DrawPlay(SpriteBatch spriteBatch)
        {
            // Background color
            Color currColor = DordeRaGame.ColorLerp(BACKGROUND_COLORS[currentBackgroundColor], BACKGROUND_COLORS[(currentBackgroundColor + 1) % NUM_BACKGROUND_COLORS], backgroundColorTimer / BACKGROUND_COLOR_TIME);
            // Clears to a blend of the current and next palette colors. At timer 0.25, the
            // fraction 0.25/0.5 gives the halfway color.
            DordeRaGame.GraphicsDevice.Clear(currColor);

            for (int i = 0; i < 10; ++i)
            {   
                // Each bar gets its own Begin/End so the fade pass applied below affects only that
                // bar in Immediate mode.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                backgroundBarFade.Parameters["fade"].SetValue(backgroundBarAlpha[i]);
                backgroundBarFade.CurrentTechnique.Passes[0].Apply();

                // Bar i is placed at y = i times the bar height, stacking the ten bars from the
                // top.
                spriteBatch.Draw(backgroundBar, new Rectangle(0, backgroundBar.Height * i, backgroundBar.Width, backgroundBar.Height), Color.White);


                spriteBatch.End();
            }
            
            ShaderManager.DrawWrappedWaves(scale);

            // Ignore.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            if (goal.Position.X < DordeRaGame.GraphicsDevice.Viewport.Width / scale)
            {
                goal.DrawFade(spriteBatch, scale);
            }
            spriteBatch.End();

            // Draw all the envmods.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // Ignore.
            if (goal.Position.X < DordeRaGame.GraphicsDevice.Viewport.Width / scale)
            {
                goal.Draw(spriteBatch, scale);
            }
            
            envModManager.Draw(spriteBatch, scale);

            spriteBatch.End();

            // The distortion waves receive the whole ball list, including balls not yet launched.
            ShaderManager.DrawDistortionWaves(scale, ballManager.Balls);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // Draw all ball in play.
            ballManager.Draw(spriteBatch, scale);
            spriteBatch.End();
        }

        /// <summary>
        /// Checks and plays cues according to level (combo length)
        /// </summary>
        public void CheckCues(int comboStreak)
        {
            // Counts the leading thresholds the streak has reached. With comboCounts {3,6,10} and
            // a streak of 7, the loop stops at index 2.
            int comboTrack = 0;
            for (; comboTrack < comboCounts.Length; comboTrack++)
            {
                if(comboStreak < comboCounts[comboTrack])
                {
                    break;
                }
            }

            // This only raises ActiveCombos; the setter notifies the combo handlers.
            if (comboTrack > ballManager.ActiveCombos)
            {
                ballManager.ActiveCombos = comboTrack;
            }

            int ballCountTrack = 0;

            for (;ballCountTrack < ballCounts.Length; ballCountTrack++)
            {
                // Uses the finished-ball count. With ballCounts {2,5} and 3 balls finished, the
                // result is 1.
                if (totalBalls - ballManager.NumBalls < ballCounts[ballCountTrack])
                {
                    break;
                }
            }
            
            // An odd number of balls in play adds 0.05 to the track value.
            float shift = (ballManager.InPlayBalls % 2) == 1 ? 0.05f : 0;
            // For example, ballCountTrack 1 with ActiveCombos 4 capped by maxComboLevels[1] = 3,
            // and an odd in-play count, gives 1 + 0.3 + 0.05 = 1.35.
            float dynamicTrack = ballCountTrack + (Math.Min(ballManager.ActiveCombos, maxComboLevels[ballCountTrack])) / 10f + shift;
            if (ballCountTimer != null)
            {
                // The +10 marks a running transition timer; BallCountTimerCheck strips it again
                // with % 10.
                dynamicTrack += 10;
            }
            backgroundCue.SetVariable("DynamicTrack", dynamicTrack);
        }

        /// <summary>
        /// Adds an ActiveCombos event handler.
        /// </summary>
        public void AddActiveComboEventHandler(BallManager.ActiveComboEventHandler handler)
        {
            ballManager.AddActiveComboEventHandler(handler);
        }

        public void ChangeBackgroundColor()
        {
            // Advances the palette, wrapping from 4 back to 0.
            currentBackgroundColor = (currentBackgroundColor + 1) % NUM_BACKGROUND_COLORS;
            // Restarts the blend from the new color toward the one after it.
            backgroundColorTimer = 0.0f;
        }

        /// <summary>
        /// Changes the "alpha faded" backgrounds that appear when
        /// a ball bounces or is captured.
        /// </summary>
        public void ChangeBackgroundBars()
        {
            for (int i = 0; i < backgroundBarAlpha.Length; ++i)
            {
                // New alphas fall in [0.1, 0.5).
                backgroundBarAlpha[i] = (float)DordeRaGame.Random.NextDouble() / 2.5f + 0.1f;
            }
        }

        /// <summary>
        /// Checks if a ball count transition timer needs to
        /// be initialized.
        /// </summary>
        public void BallCountTimerCheck()
        {
            // At most one transition timer runs at a time.
            if (ballCountTimer == null)
            {
                // Removes the timer offset and truncates the fraction, so 1.35 gives track 1.
                int currentTrack = (int)(backgroundCue.GetVariable("DynamicTrack") % 10);
                // Starts the timer when the finished count exactly equals that track's transition
                // count, for example 5 finished with ballCountTransitions[1] = 5.
                if (totalBalls - ballManager.NumBalls == ballCountTransitions[currentTrack])
                {
                    ballCountTimer = new BallCountTransitionTimer(cueTimerLength, 
                        new BallCountTransitionTimer.ExpireCallback(BallCountTimerExpired));
                }
            }
        }

        /// <summary>
        /// Callback handler for when a ball count transition timer expires.
        /// </summary>
        public void BallCountTimerExpired()
        {
            // Once this is cleared, the next CheckCues call stops adding 10 to DynamicTrack.
            ballCountTimer = null;
        }

        /// <summary>
        /// Level states.
        /// </summary>
        public enum LevelState
        {
            None,
            Setup,
            Play,
            Pause,
            /// <summary>
            /// ChangeState sends Won, Lost and Quit to the matching transition screen.
            /// </summary>
            Won,
            Lost,
            Quit,
        }
    }
}
