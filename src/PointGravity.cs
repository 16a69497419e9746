/*
 * Attractor, or repeller for negative gravity, that gives the ball inverse-square acceleration
 * within checkLimit, with no pixel test. Update only spins the sprite, so the base spline motion
 * and cooldown ageing do not run. CheckCollision passes the vector from ball to centre to Collide,
 * which adds the clamped acceleration to ball.Acceleration.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace DordeRa
{
    public class PointGravity : Obstacle
    {
        #region Fields
        private float gravity;
        private float rotRate;
        #endregion

        #region Constructors
        /// <summary>
        /// maxActDist is the reach; the collide timeout is always .01.
        /// </summary>
        public PointGravity(string assetName, Vector2 position, float gravity,SplineCurve curve, float maxActDist)
            : base(assetName, position, 0, curve, .01f)
        {

            this.gravity = gravity*10000;
            if (maxActDist == 0)
            {
                // Default reach scales with strength. Example: gravity 1 becomes 10000, and
                // sqrt(10000*100) = 1000.
                this.checkLimit = (float)Math.Sqrt(Math.Abs(this.gravity * 100));
            }
            else
            {
                this.checkLimit = maxActDist;
            }
            rotRate = .07f;
        }
        #endregion

        #region Methods
        public override void Update(float timeElapsed)
        {

            angle += rotRate;
        }

        public override void CheckCollision(Ball ball, float timeElapsed)
        {

            Vector2 collision = Vector2.Subtract(position, ball.Position);
          
           
            // Within 1 unit the vector is normalised first, so the distance counts as 1; this
            // branch also acts on a captured ball.
            if (collision.Length() < 1)
            {
                collision.Normalize();
                Collide(ball, collision, timeElapsed);
            }
            else if (collision.Length() <= checkLimit&&!ball.IsCaptured)
            {
               
                Collide(ball, collision, timeElapsed);


            }

        }

        protected override void Collide(Ball ball, Vector2 collision, float timeElapsed)
        {

            // Example: gravity 1 (scaled to 10000) at distance 50 gives 10000/2500 = 4. Results
            // are clamped to ±100000, and positive gravity points toward the centre.
            float acceleration = gravity / (collision.X * collision.X + collision.Y * collision.Y);
            collision.Normalize();
            if (acceleration > 100000)
            {
                acceleration = 100000;
            }
            else if (acceleration < -100000)
            {
                acceleration = -100000;
            }

            Vector2 vecAccel = acceleration * collision;
            // Added rather than assigned, so this pull sums with other contributions.
            ball.Acceleration += vecAccel;

        }
        /// <summary>
        /// Does nothing, because Collide is overridden and the cooldown bookkeeping is unused here.
        /// </summary>
        protected override void Act(Ball ball, Vector2 collision)
        {

        }
        #endregion

    }
}
