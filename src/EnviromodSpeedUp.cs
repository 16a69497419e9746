/*
 * Implements a firing envmod whose action doubles the velocity of any ball it acts on. When Act
 * runs, and how the ball is held and fired, come from FiringEnviromod. The constructor forwards
 * its arguments to that base, apart from cannonPower.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    class EnviromodSpeedUp : FiringEnviromod
    {
        public EnviromodSpeedUp(string assetName, string stalledTextureName, Animation hasBallAnim, Animation firingAnim, Animation stallAnim,
            string cueName, Vector2 position, EnvModColor color, float cannonPower, 
            float initAngle, float finalAngle, float dAngle, string rotType, 
            SplineCurve curve, float collideTime)
            : base(assetName, stalledTextureName, hasBallAnim, firingAnim, stallAnim, cueName, position, color, initAngle, finalAngle, dAngle, rotType, curve, collideTime)
        {

        }

        /// <summary>
        /// Doubling the vector keeps the direction and doubles the speed. For example, (3,-4) with
        /// speed 5 becomes (6,-8) with speed 10.
        /// </summary>
        protected override void Act(Ball ball, Vector2 collision)
        {
            // Boost the ball.
            ball.Velocity = 2 * ball.Velocity;
        }
    }
}
