/*
 * Bumper enviromod with a fixed mass of 500 that pushes a colliding ball straight out from the
 * bumper's center.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace DordeRa
{
    internal class EnviromodBumper : FiringEnviromod
    {
        public EnviromodBumper(string assetName, string stalledTextureName, Animation hasBallAnim, Animation firingAnim, Animation stallAnim, string cueName, Vector2 position,
            Enviromod.EnvModColor color, float cannonPower, float initAngle, float finalAngle, float dAngle, string rotType, SplineCurve curve, float collideTime)
            : base(assetName, stalledTextureName, hasBallAnim, firingAnim, stallAnim, cueName, position,
            color, initAngle, finalAngle, dAngle, rotType, curve, collideTime)
        {
            mass = 500.0f;
        }

        protected override void Act(Ball ball, Vector2 collision)
        {
            Vector2 normal = Vector2.Normalize(Vector2.Add(ball.Position, -1.0f * position));
            float ball_magnitude = Math.Abs(Vector2.Dot(ball.Velocity, normal));
            // The push has size sqrt(|v·n| × ball mass × 500). For example, a ball of mass 1
            // closing at speed 2 gives sqrt(1000) ≈ 31.6, so the ball gains about 63.2 of outward
            // velocity.
            normal *= (float)Math.Sqrt(ball_magnitude * ball.Mass * mass);
            Vector2 dVel = (2.0f * normal / ball.Mass);
            ball.Velocity += dVel;
        }
    }
}
