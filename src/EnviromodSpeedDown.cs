/*
 * Environment modifier that reuses FiringEnviromod's animations, rotation and timing, and whose
 * only effect on a ball it acts on is to halve that ball's velocity.
 */
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class EnviromodSpeedDown : FiringEnviromod
    {

        public EnviromodSpeedDown(string assetName, string stalledTextureName, 
            Animation hasBallAnim, Animation firingAnim, Animation stallAnim, 
            string cueName, Vector2 position, EnvModColor color, float cannonPower,
            float initAngle, float finalAngle, float dAngle, 
            string rotType, SplineCurve curve, float collideTime) 
            : base(assetName, stalledTextureName, 
            hasBallAnim, firingAnim, stallAnim, cueName, position, color, 
                  initAngle, finalAngle, dAngle, rotType, curve, collideTime)
        { 
        }

        protected override void Act(Ball ball, Vector2 collision)
        {
            // Both components are scaled, so the direction is kept and the speed halves; for
            // example (8, -4) becomes (4, -2).
            ball.Velocity = ball.Velocity * 0.5f;
        }
    }
}
