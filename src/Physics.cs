/*
 * Static collision helpers. CheckCollision finds the first overlapping pixel where both images are
 * opaque. Collide turns a surface tangent and an actor's velocity into the acceleration that
 * reaches a reflected velocity within one time step. Collide2 first adds a share of a moving
 * second actor's velocity and then passes the result to Collide through a temporary Ball.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public static class Physics
    {
        public static readonly Vector2 NO_COLLISION = new Vector2(-1, -1);
        /// <summary>
        /// Alpha threshold out of 255: a pixel counts as solid only when its alpha is above 85 in
        /// both images.
        /// </summary>
        public const int ALPHA_ERROR = 85;
        public static readonly Vector2 GRAVITY = new Vector2(0, -0);

        public static Vector2 CheckCollision(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            // Intersection of the two rectangles; when they don't overlap, top >= bottom or left
            // >= right and the loops run zero times.
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Row-major index relative to each rectangle's own corner; for example, x=12,
                    // y=7 in a 10-wide rectangle at (10,5) gives 2 + 2*10 = 22.
                    Color colorA = dataA[(x - rectangleA.Left) +
                        (y - rectangleA.Top) * rectangleA.Width];
                    Color colorB = dataB[(x - rectangleB.Left) +
                        (y - rectangleB.Top) * rectangleB.Width];


                    if (colorA.A > ALPHA_ERROR && colorB.A > ALPHA_ERROR)
                    {
                        // The scan runs top to bottom and left to right, so this is the first hit
                        // in that order; y is flipped against the level height before returning.
                        y = Level.LevelHeight - y;
                        return new Vector2(x, y);
                    }
                }
            }

            return NO_COLLISION;
        }

        public static Vector2 Collide2(Vector2 tangent, Actor actor1, Actor actor2, float timeElapsed)
        {
            Vector2 newVelocity = actor1.Velocity;

            if (actor2.Velocity != Vector2.Zero)
            {
                float dot;

                Vector2 pVel1 = Vector2.Normalize(actor1.Velocity * actor1.Mass);
                Vector2 pVel2 = Vector2.Normalize(actor2.Velocity * actor2.Mass);

                // dot is the cosine between the two momentum directions; X gains actor2's X
                // velocity over the total mass times that cosine, and Y gains the Y part times the
                // sine.
                Vector2.Dot(ref pVel1, ref pVel2, out dot);

                newVelocity = actor1.Velocity +
                    new Vector2(actor2.Velocity.X / (actor1.Mass + actor2.Mass) * dot,
                       (float)(actor2.Velocity.Y / (actor1.Mass + actor2.Mass)
                        * Math.Sin(Math.Acos(dot))));
            }

            return Collide(tangent, new Ball("Ball", Vector2.Zero, newVelocity), timeElapsed);
        }

        public static Vector2 Collide(Vector2 tangent, Actor actor, float timeElapsed)
        {

            Vector2 initialVelocity = new Vector2();
            Vector2 resultingVelocity;
            // Whether each axis's component is negated depends on the signs of the velocity and of
            // the tangent's other component; a near-zero tangent component always negates.
            if (Math.Abs(tangent.Y) >= .001)
            {
                if (actor.Velocity.X <= 0 && tangent.Y <= 0 ||
                    actor.Velocity.X >= 0 && tangent.Y >= 0)
                    initialVelocity.X = -actor.Velocity.X;
                else
                    initialVelocity.X = actor.Velocity.X;
            }
            else
            {
                initialVelocity.X = -actor.Velocity.X;
            }
            if (Math.Abs(tangent.X) >= .001)
            {
                if (actor.Velocity.Y <= 0 && tangent.X <= 0 ||
                    actor.Velocity.Y >= 0 && tangent.X >= 0)
                    initialVelocity.Y = actor.Velocity.Y;
                else
                    initialVelocity.Y = -actor.Velocity.Y;
            }
            else
            {
                initialVelocity.Y = -actor.Velocity.Y;
            }

            // Reflect uses the tangent as its normal; the change from the old velocity divided by
            // the step gives an acceleration, e.g. a change of (0, 10) over 0.5 s returns (0, 20).
            resultingVelocity = Vector2.Reflect(initialVelocity, tangent);
            return (resultingVelocity - actor.Velocity) / timeElapsed;
        }
    }
}
