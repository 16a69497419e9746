/*
 * A heavy peg that, on collision, pushes the ball away from its center along the line joining
 * them. The push is an impulse built from the ball's speed along that line and both masses, with a
 * little random jitter added.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class PegObstacle : Obstacle
    {
        private const float NOISE_DAMPNER = 10f;

        public PegObstacle(string assetName, Vector2 position, float angle, SplineCurve curve, float collideTime) : 
            base(assetName, position, angle, curve, collideTime) 
        {
            this.mass = 500;
        }
        protected override void Act(Ball ball, Vector2 collision)
        {
            base.Act(ball, collision);
            Vector2 normal = Vector2.Normalize(Vector2.Add(ball.Position, -1 * position));
            float scalar = Math.Abs(Vector2.Dot(ball.Velocity, normal));
            // The impulse size is sqrt(|v·n| * ballMass * 500); for example, a speed of 2 along n
            // with ball mass 1 gives sqrt(1000) ≈ 31.6.
            normal = normal * (float)Math.Sqrt(scalar * ball.Mass * mass);

            #region Add noise to perturb the ball
            Random r = DordeRaGame.Random;
            // Each axis gets noise in [-5, 5), because NextDouble minus .5 lies in [-0.5, 0.5) and
            // is then multiplied by 10.
            normal.X += (float)((r.NextDouble() - .5) * NOISE_DAMPNER);
            normal.Y += (float)((r.NextDouble() - .5) * NOISE_DAMPNER);
            #endregion

            Vector2 deltaV = 2 * normal / ball.Mass;
            ball.Velocity = ball.Velocity + deltaV;
        }    
    }
}
