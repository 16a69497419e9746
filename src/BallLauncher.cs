using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// Fires balls at a fixed velocity. After each shot it waits launchDelay seconds, and it also
    /// needs the manager's permission before it may fire.
    /// </summary>
    public class BallLauncher : Actor
    {
        private Vector2 launchVelocity;

        // Downstrum sound that a ball will make when launched
        private string downStrumCueName;

        // Upstrum sound that a ball will make when launched
        private string upStrumCueName;

        // The amount of time (in seconds) between the firing of this level's launchers
        private float launchDelay;

        // The amount of time that has elapsed
        private float timeElapsed;

        // The angle that the sprite should be drawn at
        private float drawAngle;

        // reference to the owning ball manager
        private BallManager manager;

        // Flag - if it's time for this launcher to launch
        private bool timeForNextBall;

        // My id number within the ball manager
        private int myIndex;

        #region Getters/Setters

        public Vector2 LaunchVelocity { get { return launchVelocity; } }
        public float LaunchDelay { get { return launchDelay; } }
        public float TimeElapsed { set { timeElapsed = value; } }
        public BallManager Manager { set { manager = value; } }

        #endregion

        /// <summary>
        /// Constructor for ball launcher.
        /// </summary>
        /// <param name="assetName">The asset name to retrieve if to be replaced.</param>
        /// <param name="strumUpCue">The name of the sound to make when launched on an up strum.</param>
        /// <param name="strumDownCue">The name of the sound to make when launched on a down strum.</param>
        /// <param name="position">The position for this ball launcher.</param>
        /// <param name="launchVelocity">The velocity for launched balls.</param>
        /// <param name="launchDelay">The amount of time (in seconds) 
        /// between the firing of this level's launchers.</param>
        /// <param name="myIndex">The id number of this launcher within the ball manager.</param>
        public BallLauncher(string assetName, string strumUpCue, string strumDownCue, 
                            Vector2 position, Vector2 launchVelocity, 
                            float launchDelay, int myIndex)
            : base(assetName, position)
        {
            this.launchVelocity = launchVelocity;
            this.launchDelay = launchDelay;
            this.timeElapsed = 0.0f;
            this.timeForNextBall = true;
            this.myIndex = myIndex;

            // The angle is measured the opposite way around from launchVelocity, because Draw
            // flips Y to convert to screen space.
            if(this.launchVelocity.Length() != 0)
            {
                if (launchVelocity.Y >= 0)
                    drawAngle = (float)(2.0d * Math.PI - Math.Acos(this.launchVelocity.X / this.launchVelocity.Length()));
                else
                    drawAngle = (float)(Math.Acos(this.launchVelocity.X / this.launchVelocity.Length()));
            }
            else
            {
                drawAngle = 0;
            }

            this.upStrumCueName = strumUpCue;
            this.downStrumCueName = strumDownCue;
        }

        /// <summary>
        /// Flag if we should shoot a ball.
        /// </summary>
        /// <returns>True if a ball should be shot, false otherwise.</returns>
        public bool LaunchBall(bool strumUp)
        {
            // Tell the manager that we should launch - so ticket rights stay fair
            if (timeForNextBall && manager.BallLaunched(myIndex))
            {
                timeForNextBall = false;
                timeElapsed = 0.0f;

                string cueName;

                if (strumUp)
                {
                    cueName = upStrumCueName;
                }
                else
                {
                    cueName = downStrumCueName;
                }

                // The strum direction picks only the sound that plays. The launch is the same
                // either way.
                Cue sound = SoundManager.GetCue(cueName);
                sound.Play();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Update the launcher with the game time.
        /// </summary>
        /// <param name="gameTime">The XNA framework gametime object.</param>
        public void Update(GameTime gameTime)
        {
            // If it's not time, increase by delta time
            if (!timeForNextBall)
            {
                // Time to launch a ball?
                if (timeElapsed >= launchDelay)
                {
                    timeElapsed = 0.0f;
                    // The delay is checked before this frame's time is added, so the launcher
                    // becomes ready one frame after the delay has passed.
                    timeForNextBall = true;
                }
                else
                {
                    timeForNextBall = false;
                }

                timeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Draw the launcher.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch for drawing.</param>
        public void Draw(SpriteBatch spriteBatch, float scale)
        {
            // Level coordinates have Y pointing up, so they are flipped against the viewport
            // height to get screen coordinates.
            Vector2 drawCoord = new Vector2(position.X * scale, DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale);

            spriteBatch.Draw(texture, drawCoord, new Rectangle(0, 0, texture.Width, texture.Height), 
                Color.White, drawAngle, new Vector2(texture.Width / 2 + 1, texture.Height / 2 + 1), scale, SpriteEffects.None, 0);
        }
    }
}
