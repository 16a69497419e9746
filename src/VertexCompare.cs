using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    /// <summary>
    /// Orders points by angle around a centroid, counterclockwise from the positive X axis in the
    /// range 0 to 2π.
    /// </summary>
    class VertexCompare : Comparer<Vector2>
    {
        // The two vectors must be within COLINEAR radians to count
        // as comming from the same direction and thus the same line
        // vector with different magnitude
        private const double COLINEAR = 0.015;

        // The reference point
        private Vector2 centroid;

        public VertexCompare(Vector2 centroid)
        {
            this.centroid = centroid;
        }

        // Supplies a comparison for two vectors
        public override int Compare(Vector2 vert1, Vector2 vert2)
        {
            // Translate both to get offset vectors
            Vector2 offset1 = vert1 - centroid;
            Vector2 offset2 = vert2 - centroid;

            double angle1;
            double angle2;

            // Calculate angular coordinate based on direction of y with arccos
            if (offset1.Y >= 0)
            {
                angle1 = Math.Acos(offset1.X / offset1.Length());
            }
            else
            {
                angle1 = 2 * Math.PI - Math.Acos(offset1.X / offset1.Length());
            }

            if (offset2.Y >= 0)
            {
                angle2 = Math.Acos(offset2.X / offset2.Length());
            }
            else
            {
                angle2 = 2 * Math.PI - Math.Acos(offset2.X / offset2.Length());
            }

            // If the two vectors are pointed along the same line
            if (Math.Abs(angle1 - angle2) < COLINEAR)
            {
                // Compare magnitudes, think about it    =/
                // Seems contrary to what you think, bear with me here
                if (offset1.Length() < offset2.Length())
                {
                    return 1;
                }
                else if (offset1.Length() > offset2.Length())
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }

            // Compare the vectors based on their angle to X
            if (angle1 < angle2)
            {
                return -1;
            }
            else if (angle1 > angle2)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
