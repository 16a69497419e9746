using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public class Animation
    {
        public delegate void CycleCompletedCallback();

        protected Texture2D frames;
        protected Int32 numFrames;
        protected Int32 curFrame;
        protected Int32 frameWidth;
        protected float totalLength;
        protected float frameLength;
        protected float timeElapsed;

        public Texture2D Frames
        {
            get { return frames; }
        }

        /// <summary>
        /// frameLength = timeLength / numFrames; for example 1 s over 10 frames gives 0.1 s per
        /// frame. A numFrames of zero makes it infinite.
        /// </summary>
        public Animation(Texture2D frames, Int32 numFrames, Int32 frameWidth, float timeLength)
        {
            this.frames = frames;
            this.numFrames = numFrames;
            this.frameWidth = frameWidth;
            this.totalLength = timeLength;
            this.frameLength = timeLength / numFrames;
            curFrame = 0;
        }

        /// <summary>
        /// Initializes the animation
        /// </summary>
        /// <param name="framesName">File path of the texture spritesheet</param>
        /// <param name="numFrames">Number of frames in the animation</param>
        /// <param name="frameWidth">Width of a frame in pixels</param>
        /// <param name="timeLength">Length of the animation in seconds</param>
        public Animation(string framesName, Int32 numFrames, Int32 frameWidth, float timeLength)
        {
            this.frames = DordeRaGame.ContentManager.Load<Texture2D>(framesName);
            this.numFrames = numFrames;
            this.frameWidth = frameWidth;
            this.totalLength = timeLength;
            this.frameLength = timeLength / numFrames;
            curFrame = 0;
        }

        /// <summary>
        /// Updates the animation, invoking a callback if a loop has completed
        /// </summary>
        /// <param name="timeElapsed">Time since last update</param>
        /// <param name="callback">Callback delegate to invoke when one cycle of the animation is complete</param>
        public void Update(float timeElapsed, CycleCompletedCallback callback)
        {
            // When timeElapsed reaches totalLength it returns to 0, so curFrame stays between 0
            // and numFrames - 1.
            this.timeElapsed += timeElapsed;

            if(this.timeElapsed >= totalLength) {
                // Animation has completed
                this.timeElapsed = 0;

                // The callback is called with no null check, so it must not be null.
                callback();
            }
            
            // For example, 0.25 s elapsed with 0.1 s frames gives frame 2.
            curFrame = (int)(this.timeElapsed / frameLength);
        }

        public void Reset()
        {
            timeElapsed = 0;
            curFrame = 0;
        }

        /// <summary>
        /// Draws the animation given a position, scale, and initial angle
        /// </summary>
        /// <param name="spriteBatch">SpriteBatch that draws the animation</param>
        /// <param name="position">Position of the animation in terms of physics coordinates</param>
        /// <param name="scale">Scale at which the animation should be drawn</param>
        /// <param name="initAngle">Initial angle of the animation as it is drawn</param>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float initAngle)
        {
            // Flips Y from physics to screen space and rounds down to whole pixels.
            Vector2 displayPos = new Vector2((int)(position.X * scale), (int)(DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale));
            // Frames lie side by side in one row across the sheet, each frameWidth pixels wide.
            Rectangle source = new Rectangle(curFrame * frameWidth, 0, frameWidth, frames.Height);

            spriteBatch.Draw(frames,
                displayPos,
                source,
                Color.White,
                initAngle,
                new Vector2(source.Width / 2 + 1, source.Height / 2 + 1),
                    scale,
                SpriteEffects.None,
                0);
        }
    }
}
