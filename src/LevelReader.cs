using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace DordeRa
{
    /// <summary>
    /// Processes the compiled level file downloaded with the content manager
    /// </summary>
    internal class LevelReader : ContentTypeReader<Level>
    {
        /// <summary>
        /// Reads class from the compiled file
        /// </summary>
        /// <param name="input"></param>
        /// <param name="existingInstance"></param>
        /// <returns></returns>
        protected override Level Read(ContentReader input, Level existingInstance)
        {
            // The name is not stored in the file; it comes from the level list at the
            // transitioner's current level number, so that number must be set before this asset
            // loads.
            string name = DordeRaGame.Transitioner.Levels.LevelNames[DordeRaGame.Transitioner.LevelNumber];
            // Fields are read in the exact order they were written; adding or reordering one here
            // means the content writer must change to match.
            string tips = input.ReadString();
            string maxAttempt = input.ReadString();
            string maxTime = input.ReadString();
            Int32 levelWidth = input.ReadInt32();
            Int32 levelHeight = input.ReadInt32();
            Int32 numBoxes = input.ReadInt32();
            Int32 numBalls = input.ReadInt32();
            // The counts read above are not checked against the lengths of these arrays.
            Vector2[] boxPositions = input.ReadObject<Vector2[]>();
            Vector2[] ballPositions = input.ReadObject<Vector2[]>();
            float[] ballRotations = input.ReadObject<float[]>();
            Vector2 spawnerPosition = input.ReadVector2();
            Single spawnAngle = input.ReadSingle();
            float scale = input.ReadSingle();
            string bronze = input.ReadString();
            string silver = input.ReadString();
            string gold = input.ReadString();
            string song = input.ReadString();
            float percentThreshold = input.ReadSingle();
            int[] endCriteria = input.ReadObject<int[]>();
            int[] bronzeStars = input.ReadObject<int[]>();
            int[] silverStars = input.ReadObject<int[]>();
            int[] goldStars = input.ReadObject<int[]>();

            Level level = new Level(
                name, tips, maxAttempt, maxTime, levelWidth, levelHeight,
                numBoxes, numBalls, boxPositions, ballPositions, ballRotations, spawnerPosition,
                spawnAngle, scale, bronze, silver, gold, song, percentThreshold, endCriteria,
                bronzeStars, silverStars, goldStars);
            return level;
        }
    }
}
