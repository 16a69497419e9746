/*
 * Plain data holder of public fields describing one firing modifier: textures, animations, sound
 * cue, color as text, position, angles, rotation rate and type, and motion data.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    public class FiringEnviromodContent
    {
        public string assetName;
        public string restTexture;
        public string stalledTexture;
        public Animation hasBallAnim;
        public Animation firingAnim;
        public Animation stallAnim;
        public string cueName;
        /// <summary>
        /// Stored as text, unlike the EnvModColor that the modifier constructor takes.
        /// </summary>
        public string color;
        public Vector2 position;
        public float cannonPower;
        public float initAngle;
        public float finalAngle;
        public float rotRate;
        public float collideTime;
        public string rotType;
        public string motionData;
    }
}
