using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// Represents an active ball that can be thrown in the level.
    /// Contains logic of movement.
    /// </summary>
    public class Ball : Actor
    {
        private const float COLLISION_DAMP = 0.9f;
        private const int MAX_PROJECTIONS = 5;
        private const int TANGENT_OFFSET = 7;
        /// <summary>
        /// Top speed; faster velocities are scaled back to this length while keeping their
        /// direction.
        /// </summary>
        private const float MAX_BALL_VELOCITY = 2357f;

        // Collision step at 60 FPS (1/60 = .016666 s per frame)
        public static float COLLISION_TIME = 1 / 60.0f;

        private double rotAngle;
        private bool isCaptured;
        private bool isActive;
        Vector2 initPos;

        #region Getters/Setters
        public bool IsCaptured
        {
            get { return isCaptured; }
            set { isCaptured = value; }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
        public Vector2 InitPos {
            get { return initPos; }
        }
        #endregion

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="assetName">String specification of the ball sprite</param>
        /// <param name="position">Position to draw the ball</param>
        /// <param name="initVelocity">Initial velocity of the ball</param>
        public Ball(string assetName, Vector2 position, Vector2 initVelocity) : base(assetName, position) {
            velocity = initVelocity;
            mass = 1.0f;
            isActive = false;
        }

        /// <summary>
        /// Updates the logic of the ball in each step of the update loop
        /// </summary>
        /// <param name="timeElapsed">The amount of time that passed since the last update</param>
        public void Update(float timeElapsed) {
            if(!isCaptured)
            {
                // Update initial position
                this.initPos = this.position;

                //Update the position variables
                this.velocity = Vector2.Add(this.velocity, this.acceleration * timeElapsed);
                    if (this.velocity.Length() > MAX_BALL_VELOCITY)
                        this.velocity = this.velocity * (MAX_BALL_VELOCITY / this.velocity.Length());
                this.position = Vector2.Add(this.position, this.velocity * timeElapsed);
                // Acceleration is reset to gravity after use, so forces added elsewhere last only
                // one step.
                this.acceleration = Physics.GRAVITY;
                // Rolling rotation: angle grows by distance over radius, with the radius taken as
                // half the texture width (an integer division).
                rotAngle += this.velocity.Length() / (this.texture.Width / 2) * timeElapsed;
            }
        }

        /// <summary>
        /// Draws the ball
        /// </summary>
        /// <param name="spriteBatch">The spritebatch to draw with</param>
        public void Draw(SpriteBatch spriteBatch, float scale) {
            if (!isCaptured)
            {
                // Physics Y points up and screen Y points down, so Y is flipped against the
                // viewport height.
                Vector2 displayPos = new Vector2(this.position.X * scale, DordeRaGame.GraphicsDevice.Viewport.Height - this.position.Y * scale);
                spriteBatch.Draw(this.texture, displayPos, new Rectangle(0, 0, this.texture.Width, this.texture.Height), Color.White, (float)rotAngle, new Vector2(this.texture.Width / 2+1, this.texture.Height / 2+1), scale, SpriteEffects.None, 0);
            }
        }
    }
}
