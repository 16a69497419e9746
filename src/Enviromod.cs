/*
 * Abstract base for level objects that can rotate, follow a spline and react to the ball. Update
 * advances the angle, either as a continuous spin or as a sweep back and forth between initAngle
 * and finalAngle. It also moves the object along its spline and ages the ball cooldowns.
 * CheckCollision runs a distance pre-check, then a pixel test through Physics.CheckCollision, and
 * hands any hit to the subclass's Collide. recentBalls and recentBallTimes are parallel: each ball
 * is paired with its remaining cooldown, and both are trimmed from the front together.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace DordeRa
{
    public abstract class Enviromod:Actor
    {
        /// <summary>
        /// Total sits last, so its integer value equals the number of entries before it.
        /// </summary>
        public enum EnvModColor
        {
            None,
            Green,
            Red,
            Yellow,
            Blue,
            Orange,
            Total,
        }

        protected float minCollideTime;

        public EnvModColor Color
        {
            get { return color; }
        }

        protected EnvModColor color;



        protected Queue<Ball> recentBalls;
        /// <summary>
        /// Cooldown remaining for each ball in recentBalls, in the same order.
        /// </summary>
        protected List<float> recentBallTimes;
        protected float angle;
        protected float dAngle;

        protected float initAngle;
        protected float finalAngle;



        /// <summary>
        /// Any object within this distance will interact with this object.
        /// </summary>
        protected float checkLimit;

        /// <summary>
        /// 0 means sweep between the two angle bounds, 1 means continuous rotation.
        /// </summary>
        protected short isCont;
     
        protected SplineCurve spline;

        protected Vector2 initialPosition;

        /// <summary>
        /// Constructor that includes the information for special trajectories
        /// </summary>
        public Enviromod(string assetName, Vector2 position, EnvModColor color, float angle, float finalAngle, float dAngle, string rotType, SplineCurve curve, float collideTime)
            : base(assetName, position)
        {
            this.color = color;
            this.minCollideTime = collideTime;
            // Both angles are stored negated, and the first rotation step is applied at
            // construction, so angle starts one dAngle past initAngle.
            this.initAngle = this.angle = -angle;
            this.finalAngle = -finalAngle;
            this.dAngle = dAngle;
            // Keeps the sweep range increasing, so the sweep turns at initAngle and at finalAngle;
            // negating reverses the order, so the two bounds swap.
            if (initAngle > this.finalAngle)
            {
                // Example: angle -0.2 and finalAngle 0.5 are stored as 0.2 and -0.5; since 0.2 >
                // -0.5, the range becomes initAngle -0.5 and finalAngle 0.2.
                this.finalAngle = initAngle;
                initAngle = -finalAngle;
            }
            this.angle += this.dAngle;

            // Any rotType other than "sweep" gives continuous rotation.
            if (rotType.Equals("sweep"))
                this.isCont = 0;
            else
                this.isCont = 1;


            // Reach for the distance pre-check: the texture diagonal plus a margin of 30. Example:
            // a 30x40 texture gives 50+30 = 80.
            checkLimit = (float)Math.Sqrt(texture.Height * texture.Height + texture.Width * texture.Width) + 30;
            spline = curve;
            this.Velocity = spline.InitialVelocity;
            // Kept so Update can return here when the spline signals its end.
            this.initialPosition = this.position;

            recentBalls = new Queue<Ball>();
            recentBallTimes = new List<float>();
        }


        public virtual void Draw(SpriteBatch spriteBatch, float scale)

        {
            Vector2 pos = new Vector2(this.position.X*scale, DordeRaGame.GraphicsDevice.Viewport.Height-this.position.Y*scale);
             
             spriteBatch.Draw(this.texture,
                  pos,
                  new Rectangle(0, 0, texture.Width, texture.Height),
                  Microsoft.Xna.Framework.Color.White,
                 this.angle,
                 new Vector2(texture.Width / 2 + 1, texture.Height / 2 + 1),
             scale,
             SpriteEffects.None, 0);
             
        }

        public virtual void CheckCollision(Ball ball, float timeElapsed)
        {

            Vector2 collision;
            // Offset of the ball's centre from this object's centre, in world coordinates.
            Vector2 corner = new Vector2(ball.Position.X - this.position.X, ball.Position.Y - this.position.Y);



            if (corner.Length() < this.checkLimit)
            {
                Rectangle bounds;


                // Instead of rotating this object's pixels, the ball's centre is rotated about
                // this centre by +angle and tested against the unrotated texData. Example: corner
                // (0,10) and angle 0.5 give π/2+0.5 ≈ 2.07 rad, so the ball is placed about (-4.8,
                // 8.8) from the centre.
                if (angle != 0)
                {
                  

                    double newCornerAngle;
                    if (corner.Y >= 0)
                    {
                        newCornerAngle = Math.Acos(corner.X / corner.Length());
                    }
                    else
                    {
                        newCornerAngle = (2.0 * Math.PI) - Math.Acos(corner.X / corner.Length());
                    }

                    if (newCornerAngle + angle > (2.0 * Math.PI))
                    {
                        newCornerAngle = newCornerAngle + angle - (2.0 * Math.PI);
                    }
                    else if (newCornerAngle + angle < 0)
                    {
                        newCornerAngle = (2.0 * Math.PI) + (newCornerAngle + angle);
                    }
                    else
                    {
                        newCornerAngle = newCornerAngle + angle;
                    }

                    Vector2 newCorner = new Vector2((float)(int)Math.Round((corner.Length() * Math.Cos(newCornerAngle)) + position.X), (float)(int)Math.Round((corner.Length() * Math.Sin(newCornerAngle)) + position.Y));

                    //the coordinates of the bounding box for the ball if the object were not rotated
                    bounds = new Rectangle((int)newCorner.X - ball.Texture.Width / 2, Level.LevelHeight - ((int)newCorner.Y + (ball.Texture.Height / 2)), ball.GetBounds().Width, ball.GetBounds().Height);

                }


                //for when the object is not rotating 
                else
                {
                    // When angle is 0, the ball's own bounds are already in this object's frame.
                    bounds = ball.GetBounds();

                }

                // Any result other than Physics.NO_COLLISION is the hit point handed to Collide.
                collision = Physics.CheckCollision(GetBounds(), this.texData, bounds, ball.TexData);
                if (collision != Physics.NO_COLLISION)
                {
                    Collide(ball, collision, timeElapsed);

                }

            }
        }


        public virtual void Update(float timeElapsed)
        {
            // Every cooldown ticks down by the elapsed time.
            for (int i = 0; i < recentBallTimes.Count; i++)
            {
                recentBallTimes[i] -= timeElapsed;
            }

            if (this.dAngle != 0) 
            {
            if (this.isCont == 1)
            {
                angle += dAngle;
            }
            else
            {
                // At either bound the direction flips and the step is 1.05 times the new dAngle,
                // so the angle moves clear of the bound before the next check. Example: initAngle
                // -0.5, dAngle -0.1 and angle -0.52 give dAngle 0.1 and angle -0.415. Rotation
                // advances per call and is not scaled by time.
                if (angle <= initAngle)
                {

                    dAngle = -dAngle;
                    angle += dAngle * 1.05f;
                }

                else if (angle >= finalAngle)
                {
                    dAngle = -dAngle;
                    angle += dAngle * 1.05f;
                }
                else
                {
                    angle += dAngle;
                }
            }
            }

            // A (-∞,-∞) result resets position and velocity to their start values; a zero result
            // keeps the current velocity.
            Vector2 spVel = spline.Update(timeElapsed);
            if (spVel.Equals(new Vector2(float.NegativeInfinity, float.NegativeInfinity)))
            {
                this.position = initialPosition;
                velocity = spline.InitialVelocity;
            }

            else if (spVel.Length() != 0)
            {
                velocity = spVel;

            }
            acceleration = spline.getCurrentAccel();

            // Velocity is updated before position, so the move uses the new velocity.
            velocity += acceleration * timeElapsed;
            position += velocity * timeElapsed;



           
            // At most one expired entry is removed per call, taken from the front of both
            // collections so they stay paired.
            if (recentBallTimes.Count != 0 && recentBallTimes[0] <= 0)
            {
                recentBallTimes.RemoveAt(0);
                recentBalls.Dequeue();
            }



        }

        protected abstract void Collide(Ball ball, Vector2 collision, float timeElapsed);
        protected abstract void Act(Ball ball, Vector2 collision);
    }
}
