/*
 * Base for solid obstacles: no colour and zero rotation rate, so the angle stays where it was set.
 * Collide ignores balls still on cooldown. Otherwise Act records the ball with a cooldown of
 * minCollideTime, then the ball is pulled back toward InitPos until it no longer overlaps, at most
 * MAX_PROJECTIONS times.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DordeRa
{
    /// <summary>
    /// An environment object that the ball collides with.
    /// </summary>
    public abstract class Obstacle : Enviromod
    {
        protected const int MAX_PROJECTIONS = 9;

        public Obstacle(string assetName, Vector2 position, float angle, SplineCurve curve, float collideTime)
            : base(assetName, position,EnvModColor.None,angle,0,0,"sweep",curve,collideTime)
        {
            
        }

        protected override void Collide(Ball ball, Vector2 collision, float timeElapsed)
        {
            if (!recentBalls.Contains(ball))
            {
       

                // Subclasses overriding Act must call this base Act, or the ball never gets a
                // cooldown.
                Act(ball, collision);

                int count=0;
                while (collision != Physics.NO_COLLISION && count<MAX_PROJECTIONS)
                {
                    // Each pass halves the distance from InitPos. Example: an offset of (8,0)
                    // becomes 4, then 2, then 1; nine passes leave 1/512 of it.
                    ball.Position = ball.InitPos + .5f * (ball.Position - ball.InitPos);

                    collision = Physics.CheckCollision(GetBounds(), TexData, ball.GetBounds(), ball.TexData);


                    count++;
                }
            }


          
        }
        public override void Update(float timeElapsed)
        {
            base.Update(timeElapsed);
            

        }

        protected override void Act(Ball ball, Vector2 collision)
        {
            recentBalls.Enqueue(ball);
            recentBallTimes.Add(minCollideTime);
        }
    }

}
