/*
 * Gives a fired ball a launch push. When the inherited firing logic calls Act, the ball's velocity
 * is scaled by INIT_VEL_DAMPENER, and a vector of length cannonPower along the cannon's heading is
 * added to it. Capture, timers, states and drawing all come from FiringEnviromod.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DordeRa
{
    /* Firing Enviromod that applies initial velocity (aka a spring force) to an object when launched */
    class EnviromodSpring : FiringEnviromod
    {
        private float cannonPower;
        private float INIT_VEL_DAMPENER;

        public EnviromodSpring(string assetName, string stalledTextureName, Animation hasBallAnim, Animation firingAnim, Animation stallAnim, string cueName,
            Vector2 position, EnvModColor color, float cannonPower,
            float initAngle, float finalAngle, float dAngle, string rotType, SplineCurve curve, float collideTime)
            : base(assetName, stalledTextureName, hasBallAnim, firingAnim, stallAnim, cueName, position, color, initAngle, finalAngle, dAngle,
            rotType, curve, collideTime)
        {
            this.cannonPower = cannonPower;
        }

        protected override void Act(Ball ball, Vector2 collision)
        {
            // The base stores angles shifted by −π/2, so SPRITE_ANGULAR_OFFSET − angle restores
            // the heading; with angle 0 the push is (0, cannonPower), toward larger Y, which
            // drawing maps upward on screen.
            Vector2 additionalVelocity = new Vector2((float)(cannonPower * Math.Cos(SPRITE_ANGULAR_OFFSET - angle)),
                                                     (float)(cannonPower * Math.Sin(SPRITE_ANGULAR_OFFSET - angle)));
            ball.Velocity = (ball.Velocity * INIT_VEL_DAMPENER) + additionalVelocity;
        }
    }
}
