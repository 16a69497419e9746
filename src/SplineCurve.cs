/*
 * Turns a chain of segments into a timed motion plan made of piecewise-constant accelerations.
 * Each major vector gives a segment's direction and length, and each minor value its sideways
 * bulge: zero means a straight run, otherwise the segment follows half an ellipse split into two
 * equal-time halves. The constructor computes one starting velocity, plus two accelerations and
 * two durations, per segment, first laid along +X and then rotated to the major's angle. Update
 * takes elapsed time and reports a segment's velocity when that segment begins; at the end of the
 * plan it resets and returns a negative-infinity vector. getCurrentAccel gives the acceleration
 * currently in force.
 */
using System;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    public class SplineCurve
    {
        /// <summary>
        /// Two entries per segment, one for each half; times is indexed the same way.
        /// </summary>
        private Vector2[] accels;
        /// <summary>
        /// One entry per segment: the velocity at the start of that segment.
        /// </summary>
        private Vector2[] vels;
        private double[] times;
        /// <summary>
        /// Cumulative end time of the current acceleration phase, on the same clock as ttlTime.
        /// </summary>
        private double curTime;
        /// <summary>
        /// Time accumulated since construction or the last reset.
        /// </summary>
        private double ttlTime;
        private int curAcclIndex;
        private int curVelIndex;

        private Vector2 initialVelocity;

        public SplineCurve(Vector2[] majors, float[] minors, float speed)
        {
            // A constant used only in the fPos == majPos/2 duration case below.
            double D = System.Math.Sqrt(93.0 + (System.Math.Sqrt(3.0)/2.0));

            ttlTime = 0;
            curVelIndex = curAcclIndex = 0;
            accels = new Vector2[majors.Length*2];
            vels = new Vector2[majors.Length];
            times = new double[majors.Length*2];
            
            int index = 0;

            for (int m = 0; m < majors.Length; m++)
            {
                double majAngle;
                // A major with Y of 0 keeps angle 0 and is neither rotated nor rewritten, so its
                // X, including its sign, stays as given.
                if (majors[m].Y == 0)
                {
                    majAngle = 0;
                }
                else
                {
                    if (majors[m].Y > 0)
                    {
                        // Acos gives an angle in (0, π) for upper-half vectors; the else branch
                        // maps lower-half vectors to (π, 2π).
                        majAngle = System.Math.Acos(majors[m].X / majors[m].Length());
                    }
                    else
                    {
                        majAngle = (2 * Math.PI) - (System.Math.Acos(majors[m].X / majors[m].Length()));
                    }

                    if (majors[m].X < 0)
                    {
                        // The minor's sign is flipped for majors pointing left or straight up;
                        // these writes change the caller's minors array, and the rewrite below
                        // changes the caller's majors array.
                        minors[m] = -1 * minors[m];
                    }
                    else if (majors[m].X == 0)
                    {
                        if (majors[m].Y > 0)
                        {
                            minors[m] = -1 * minors[m];
                        }
                    }

                    // From here the segment is built along +X with the major's full length, and it
                    // is rotated back by majAngle later.
                    majors[m] = new Vector2(majors[m].Length(), 0);
                }

                Vector2 vel;

                // A curved segment starts moving sideways, perpendicular to the major; a straight
                // one starts moving along it.
                if (minors[m] != 0)
                {
                    vel = new Vector2(0, minors[m]);
                }
                else
                {
                    vel = new Vector2(majors[m].X, 0);
                }

                // After normalizing, every starting velocity has magnitude speed, for example (0,
                // 50) for a curved segment at speed 50.
                vel.Normalize();
                vels[m] = vel * speed;

                float aY = 0;
                float aX = 0;

                //Setup acceleration vectors
                if (minors[m] != 0)
                {
                    // fPos is the minor's size and majPos is half the major's length; a major of
                    // 200 with a minor of 100 gives 100 and 100, the circular case.
                    double fPos = System.Math.Abs(minors[m]);
                    double majPos = majors[m].Length() / 2.0f;

                    //Unit models a semicirlce
                    if (fPos == (majPos/2.0))
                    {
                        // Example: a major of 200 with a minor of 50 makes fPos 50, equal to
                        // majPos/2, so each half lasts 100/2*D/4/speed.
                        times[index] = times[index + 1] = majPos / 2.0 * D / 4.0 / speed;
                    }
                    //Unit models an ellipse
                    else if (fPos != majPos)
                    {
                        // A quarter of the ellipse perimeter by Ramanujan's approximation,
                        // π(a+b)(1+3h/(10+√(4-3h))) with h = ((a-b)/(a+b))², divided by speed;
                        // each half of the segment gets this time.
                        times[index] = times[index + 1] = Math.PI *
                                                       (fPos + majPos) *
                                                       (1.0 + 3.0 *
                                                        (((fPos - majPos) / (fPos + majPos)) *
                                                         ((fPos - majPos) / (fPos + majPos))) /
                                                        (10.0 + System.Math.Sqrt(4 - 3 * ((fPos - majPos) / (fPos + majPos)) * ((fPos - majPos) / (fPos + majPos))))) /
                            4.0 / speed;
                    }
                    else
                    {
                        // A quarter circumference over speed: radius 100 at speed 50 gives about
                        // 157.08/50 ≈ 3.14 seconds per half.
                        times[index] = times[index + 1] = (2 * Math.PI * majPos / 4.0) / speed;
                    }

                    // Chosen so the sideways speed falls from its start value to zero over the
                    // first half and, with the same aY, reverses to the opposite value over the
                    // second; with 50 and 3.14 s, aY ≈ -15.92.
                    aY = (float)(-1.0 * (vels[m].Y / times[index]));

                    // The along-major acceleration is aY scaled by majPos/fPos, with a sign set by
                    // the relative signs of minor and major; the second half uses -aX, so
                    // along-major speed rises and then falls back. In the circle example aX ≈
                    // 15.92, giving (15.92, -15.92) and then (-15.92, -15.92).
                    if (System.Math.Sign(minors[m]) == System.Math.Sign(majors[m].X))
                    {
                        aX = (float)(-1 * aY * (majors[m].Length() / 2 / fPos));
                    }
                    else
                    {
                        aX = (float)(aY * (majors[m].Length() / 2 / fPos));
                    }
                }
                else
                {
                    // A straight segment has zero acceleration and splits its length evenly: 200
                    // at speed 50 gives 2 s per half.
                    times[index] = times[index + 1] = majors[m].Length() / 2.0f / speed;
                }

                accels[index] = new Vector2(aX, aY);
                accels[index + 1] = new Vector2(-aX, aY);

                //Rotate all angles by angle
                if (majAngle != 0)
                {
                    // A velocity along +Y or -Y is rotated from a base angle of π/2 or 3π/2, and
                    // one along +X from 0, each plus majAngle and keeping its length.
                    if (vels[m].X == 0)
                    {

                        if (vels[m].Y < 0)
                        {
                            vels[m] = new Vector2((float)(vels[m].Length() * Math.Cos(majAngle + (3.0 * Math.PI / 2.0))),
                                (float)(vels[m].Length() * Math.Sin(majAngle + (3.0 * Math.PI / 2.0)))
                                );
                        }
                        else
                        {
                            vels[m] = new Vector2((float)(vels[m].Length() * Math.Cos(majAngle + (Math.PI / 2.0))),
                                (float)(vels[m].Length() * Math.Sin(majAngle + (Math.PI / 2.0)))
                                );
                        }
                    }
                    else if (vels[m].X < 0)
                    {
                        vels[m] = new Vector2((float)(vels[m].Length() * Math.Cos(majAngle + (Math.PI))),
                            (float)(vels[m].Length() * Math.Sin(Math.PI))
                            );
                    }
                    else
                    {
                        vels[m] = new Vector2((float)(vels[m].Length() * Math.Cos(majAngle)),
                            (float)(vels[m].Length() * Math.Sin(majAngle))
                            );
                    }

                    // Straight segments have zero acceleration and skip this; otherwise each
                    // acceleration's polar angle is found with the same quadrant fix as the major,
                    // majAngle is added, and the length is kept.
                    if (accels[index].Length() != 0)
                    {
                        double aA;
                        if(accels[index].Y >= 0)
                        {
                            aA = System.Math.Acos(accels[index].X / accels[index].Length());
                        }
                        else
                        {
                            aA = (2 * Math.PI) - (System.Math.Acos(accels[index].X / accels[index].Length()));
                        }

                        double bA;
                        if(accels[index+1].Y >= 0)
                        {
                            bA = System.Math.Acos(accels[index+1].X / accels[index+1].Length());
                        }
                        else
                        {
                            bA = (2 * Math.PI) - (System.Math.Acos(accels[index+1].X / accels[index+1].Length()));
                        }

                        accels[index] = new Vector2(
                            (float)(accels[index].Length() * Math.Cos(majAngle + aA)),
                            (float)(accels[index].Length() * Math.Sin(majAngle + aA))
                        );

                        accels[index + 1] = new Vector2(
                            (float)(accels[index + 1].Length() * Math.Cos(majAngle + bA)),
                            (float)(accels[index + 1].Length() * Math.Sin(majAngle + bA))
                        );
                    }


                }

                index += 2;
            }

            // An empty majors array leaves a plan with no phases, a zero initial velocity and a
            // curTime of 0.
            if (vels.Length != 0)
            {
                initialVelocity = vels[0];
                curTime = times[0];
            }
            else
            {
                initialVelocity = new Vector2(0, 0);
                curTime = 0;
            }
        }

        public Vector2 InitialVelocity
        {
            get { return initialVelocity; }
        }

        /// <summary>
        /// Rewinds to the first phase so the plan can run again; Update calls this when the last
        /// phase ends.
        /// </summary>
        public void reset()
        {
            curAcclIndex = 0;
            curVelIndex = 0;
            ttlTime = 0;
            if (times.Length != 0)
            {
                curTime = times[0];
            }
            else
            {
                curTime = 0;
            }
        }

        /// <summary>
        /// Acceleration of the current half-segment, or zero for an empty plan.
        /// </summary>
        public Vector2 getCurrentAccel()
        {
            if (accels.Length != 0)
            {
                return accels[curAcclIndex];
            }
            else
            {
                return new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Advances at most one phase per call, even if timeElapsed spans several; the surplus
        /// stays in ttlTime for later calls. With times [2, 2, 3, 3], Update(2.5) moves to phase 1
        /// and returns zero; then Update(2) reaches 4.5 &gt; 4, moves to phase 2 and returns
        /// vels[1].
        /// </summary>
        public Vector2 Update(float timeElapsed)
        {
            ttlTime += timeElapsed;

            if (ttlTime > curTime)
            {
                curAcclIndex++;
                if (curAcclIndex >= accels.Length)
                {
                    reset();
                    // Negative infinity in both components signals that the plan has finished; the
                    // state has already been reset.
                    return new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                }

                // curTime becomes the end of the new phase by adding its duration to the previous
                // end.
                curTime += times[curAcclIndex];
                // Even phases begin a new segment, so that segment's start velocity is returned;
                // odd phases only switch acceleration and return zero.
                if ((curAcclIndex % 2) == 0)
                {
                    curVelIndex++;
                    if (curVelIndex < vels.Length)
                    {
                        return vels[curVelIndex];
                    }
                    else
                    {
                        curVelIndex = 0;
                        return vels[0];
                    }
                    
                }

                else
                {
                    return new Vector2(0, 0);
                }
            }

            // No phase boundary was crossed during this call.
            return new Vector2(0, 0);
        }
    }
}
