/*
 * Treats an obstacle's texture as terrain. The constructor scans each column top-down for its
 * first opaque pixel and stores that column's height from the bottom, plus the leftmost and
 * rightmost opaque columns. On a hit, Act runs the base action, maps the hit to a column, and sets
 * the ball's acceleration from the surface tangent sampled on either side.
 */
using System;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    class TerrainObstacle : Obstacle
    {
        /// <summary>
        /// The number of columns sampled on each side of the hit.
        /// </summary>
        const int TANGENT_OFFSET = 5;

        private int[] heightmap;
        private int mapMax;
        /// <summary>
        /// Starts high so the first opaque column lowers it; mapMax starts at 0.
        /// </summary>
        private int mapMin = 10000;

        public TerrainObstacle(string assetName, Vector2 position, float angle,
            SplineCurve curve, float collideTime)
            :base(assetName, position, angle, curve, collideTime)
        {
            heightmap = new int[texture.Width];
            for (int x = 0; x < texture.Width; ++x)
            {
                bool searching = true;
                for (int y = 0; (searching && (y < texture.Height)); ++y)
                {
                    if (texData[x + (y * texture.Width)].A != 0)
                    {
                        searching = false;
                        // For a 64-tall texture with the first opaque pixel at y = 10, the height
                        // is 54. Fully transparent columns keep height 0.
                        heightmap[x] = texture.Height - y;
                        if (x < mapMin)
                            mapMin = x;
                        if (x > mapMax)
                            mapMax = x;
                    }
                }
                // For now, 0 represents a valley; if you
                // bounce off an edge there, something's wrong.
            }
        }

        protected override void Act(Ball ball, Vector2 collision)
        {
            base.Act(ball, collision);  // Play note

                int colX = (int)Math.Round(collision.X);
                // Treats position as the texture center. With position.X 500, width 100 and a hit
                // at 470, the column is 20.
                colX -= ((int)position.X - (Texture.Width / 2));

                // Samples the height TANGENT_OFFSET columns to each side, clamped to the opaque span, to get
                // the surface slope at the hit.
                int right = colX + TANGENT_OFFSET;
                int left = colX - TANGENT_OFFSET;
                if (right > mapMax)
                    right = mapMax;
                if (left < mapMin)
                    left = mapMin;

                int dx = right - left;

                // A tangent of (dx, height difference) gives the surface slope between the two
                // sampled columns.
                Vector2 tangent = new Vector2(dx, heightmap[right] - heightmap[left]);
                tangent.Normalize();
                // Assigns the acceleration instead of adding to it, replacing any acceleration
                // already applied this frame.
                ball.Acceleration = Physics.Collide(tangent, ball, Ball.COLLISION_TIME);
        }
    }
}
