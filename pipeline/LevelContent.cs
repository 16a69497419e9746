using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace DordeRa.Pipeline
{
    /// <summary>
    /// A level as read from its XML source; the fields are Level's constructor arguments after
    /// the name, in the same order.
    /// </summary>
    public class LevelContent
    {
        public string envModName;
        public string goalName;
        public string launcherName;
        public int numBalls;
        public int totalTime;
        public int levelWidth;
        public int levelHeight;
        public Vector2[] launcherPositions;
        public Vector2[] launchVects;
        public float[] launchDelays;
        public Vector2 goalPos;
        public float goalGravity;
        public float goalActDistance;
        public string backgroundCue;
        public string strumUpCue;
        public string strumDownCue;
        public string collideCue;
        public float cueTimerLength;
        public int[] comboCounts;
        public int[] ballCounts;
        public int[] maxComboCounts;
        public int[] ballCountTransitions;
    }

    /// <summary>
    /// The enviromods of one level: firing objects (springs) and obstacles.
    /// </summary>
    public class EnviromodManagerContent
    {
        public FiringEnviromodContent[] firingEnviromods;
        public ObstacleContent[] obstacles;
    }

    /// <summary>
    /// One spring, in the order FiringEnviromodReader reads it.
    /// </summary>
    public class FiringEnviromodContent
    {
        public string assetName;
        public string restTexture;
        public string stalledTexture;
        public AnimationContent hasBallAnim;
        public AnimationContent firingAnim;
        public AnimationContent stallAnim;
        public string cueName;
        public string color;
        public Vector2 position;
        public float cannonPower;
        /// <summary>
        /// Direction a fired ball leaves in: radians from +X, counter-clockwise (Y points up).
        /// </summary>
        public float initAngle;
        public float finalAngle;
        public float rotRate;
        public string rotType;
        [ContentSerializer(Optional = true)]
        public string motionData = "";
        public float collideTime;
    }

    /// <summary>
    /// One obstacle, in the order ObstacleReader reads it. type is Terrain, Peg, Grav, Note or
    /// anything else for a ComplexObstacle traced from its texture; a Grav's angle is its gravity
    /// and its collideTime its reach, a Note's collideTime its number of notes.
    /// </summary>
    public class ObstacleContent
    {
        public string type;
        public string assetName;
        public Vector2 position;
        public float collideTime;
        [ContentSerializer(Optional = true)]
        public float angle;
        [ContentSerializer(Optional = true)]
        public string motionData = "";
    }

    /// <summary>
    /// A sprite sheet animation: frames side by side in one row of the named texture.
    /// </summary>
    public class AnimationContent
    {
        public string framesName;
        public int numFrames;
        public int frameWidth;
        public float timeLength;
    }
}
