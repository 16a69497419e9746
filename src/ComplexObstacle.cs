/*
 * Obstacle whose collision response uses an outline of points, edge, to find the surface direction
 * where the ball hit. On a hit, Act maps the collision point into the texture's pixel frame and
 * finds the nearest outline point. It takes the chord between the points two steps either side,
 * rotates that chord by the obstacle's angle when the obstacle is turned, and passes the
 * normalised direction to Physics.Collide2 to set the ball's acceleration. Mass is 50 when the
 * spline starts with a nonzero velocity and 0 otherwise. The constructor without an outline leaves
 * edge null, so Edge must be assigned before any collision reaches Act.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace DordeRa
{
    public class ComplexObstacle : Obstacle
    {
        #region Constants
        /// <summary>
        /// How many outline steps either side of the nearest point the chord spans; the outline
        /// needs more points than this for the index wrapping to stay in range.
        /// </summary>
        private const int DELTA_POINTS = 2;
        #endregion

        #region Fields
        private Vector2[] edge;
        #endregion

        #region Properties
        public Vector2[] Edge
        {
            get { return edge; }
            set { edge = value; }
        }
        #endregion

        #region Constructors
        public ComplexObstacle(string assetName, Vector2 position, Vector2[] edge,
            float angle, SplineCurve curve, float collideTime)
            : base(assetName, position, angle, curve, collideTime)
        {
            this.edge = edge;
            if (spline.InitialVelocity.Length() != 0)
            {
                mass = 50;
            }
            else
            {
                mass = 0;
            }
        }

        public ComplexObstacle(string assetName, Vector2 position, 
            float angle, SplineCurve curve, float collideTime)
            : base(assetName, position, angle, curve, collideTime)
        {
           if (spline.InitialVelocity.Length() != 0)
            {
                mass = 50;
            }
            else
            {
                mass = 0;
            }
        }
        #endregion

        #region Methods

        protected override void Act(Ball ball, Vector2 collision)
        {
            base.Act(ball, collision);
            // Converts to pixel coordinates: offset from the texture's top-left, Y measured
            // downward, rounded to whole pixels. Example: position (100,50), texture 40x20 and
            // collision (95,55) give (95-80, 60-55) = (15,5); Width/2 and Height/2 are integer
            // divisions.
            Vector2 corner = new
                Vector2((float)(int)Math.Round(collision.X-(position.X-texture.Width/2)),
                        (float)(int)Math.Round((position.Y+ texture.Height/2)-collision.Y));
            // Linear scan over the whole outline; because the test is <=, a tie picks the later
            // index.
            float minDist = 1000000;
            int nearestIndex=0;
            for (int i = 0; i < edge.Length; i++)
            {
                float dist = (float)Math.Sqrt(((edge[i].X - corner.X) * (edge[i].X - corner.X)) + ((edge[i].Y - corner.Y) * (edge[i].Y - corner.Y)));
                if (dist <= minDist)
                {
                    minDist = dist;
                    nearestIndex = i;
                  
                }
            }
            Vector2 edge1;
            Vector2 edge2;
            // Near either end of the outline the neighbours wrap around the array, treating the
            // edge as a closed loop; e.g. with 10 points and nearestIndex 9, edge2 is edge[1].
            if (nearestIndex >= DELTA_POINTS)
            {
                if (nearestIndex < edge.Length - DELTA_POINTS)
                {
                    edge1 = edge[nearestIndex - DELTA_POINTS];
                    edge2 = edge[nearestIndex + DELTA_POINTS];
                }
                else
                {
                    edge1 = edge[nearestIndex - DELTA_POINTS];
                    edge2 = edge[DELTA_POINTS - (edge.Length - nearestIndex)];
                }
            }
            else
            {
                edge2 = edge[nearestIndex + DELTA_POINTS];
                // Example: 10 points and nearestIndex 0 give edge1 = edge[10-2] = edge[8].
                edge1 = edge[edge.Length - (DELTA_POINTS - nearestIndex)];
            }

            Vector2 aveEdge;
            // The chord direction depends on which end of the outline sits lower, so the result
            // faces the same way whichever order the points were listed in; the Y difference is
            // negated to turn the downward pixel axis into an upward one.
            if (edge[0].Y > edge[edge.Length - 1].Y)
                aveEdge = new Vector2(edge2.X - edge1.X, edge1.Y - edge2.Y);
            else
                aveEdge = new Vector2(edge1.X - edge2.X, edge2.Y - edge1.Y);
           

            if (angle != 0)
            {
                
                double cornerAngle;
                // Acos only covers 0..π, so a negative Y is mirrored to 2π minus it. After the
                // obstacle angle is subtracted, the result is wrapped back into 0..2π. Example:
                // cornerAngle 0.5 and angle 1.0 give 2π-0.5 ≈ 5.78.
                if (aveEdge.Y >= 0)
                {
                    cornerAngle = Math.Acos(aveEdge.X / aveEdge.Length());
                }
                else
                {
                    cornerAngle = (2.0 * Math.PI) - Math.Acos(aveEdge.X / aveEdge.Length());
                }

                if (cornerAngle - angle > (2.0 * Math.PI))
                {
                    cornerAngle = cornerAngle - angle - (2.0 * Math.PI);
                }
                else if (cornerAngle - angle < 0)
                {
                    cornerAngle = (2.0 * Math.PI) + (cornerAngle - angle);
                }
                else
                {
                    cornerAngle = cornerAngle - angle;
                }

               
                // Rebuilds the vector at the rotated angle; its length is kept but does not
                // matter, since it is normalised next.
                aveEdge = new Vector2((aveEdge.Length() * (float)Math.Cos(cornerAngle)), (aveEdge.Length() * (float)Math.Sin(cornerAngle)));

                
                
            }

            aveEdge.Normalize();
            ball.Acceleration=Physics.Collide2(aveEdge, ball, this, Ball.COLLISION_TIME);
        }

        public override void Draw(SpriteBatch spriteBatch, float scale)
        {
            // Screen Y is the viewport height minus the scaled world Y; the sprite rotates about
            // its centre offset by one pixel.
            Vector2 pos = new Vector2(this.position.X * scale, DordeRaGame.GraphicsDevice.Viewport.Height - this.position.Y * scale);

            spriteBatch.Draw(this.texture,
                 pos,
                 new Rectangle(0, 0, texture.Width, texture.Height),
                 Microsoft.Xna.Framework.Color.White,
                this.angle,
                 new Vector2(texture.Width / 2 + 1, texture.Height / 2 + 1),
            scale,
            SpriteEffects.None, 0);

        }
        #endregion
    }

}
