/*
 * A plain data record for one obstacle: type, asset, position, collide time, angle and motion
 * text, filled field by field after the empty constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DordeRa
{
    public class ObstacleContent
    {
        public string type;
        public string assetName;
        public Vector2 position;
        public float collideTime;
        public float angle;
        public string motionData;

        public ObstacleContent() { }
    }
}
