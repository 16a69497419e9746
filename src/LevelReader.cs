/*
 * Rebuilds a Level from compiled content. The level name is taken from the transitioner's current
 * level number, not from the file. The remaining values are read in a fixed order and passed
 * straight to the Level constructor.
 */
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
            // Depends on the transitioner's LevelNumber already pointing at the level being
            // loaded; otherwise the level gets another level's name.
            string name = DordeRaGame.Transitioner.Levels.LevelNames[DordeRaGame.Transitioner.LevelNumber];
            // The reads follow the compiled file's layout exactly, and a change in order or type
            // on either side misreads every later field.
            string envModName = input.ReadString();
            string goalName = input.ReadString();
            string launcherName = input.ReadString();
            Int32 numBalls = input.ReadInt32();
            Int32 totalTime = input.ReadInt32();
            Int32 levelWidth = input.ReadInt32();
            Int32 levelHeight = input.ReadInt32();
            // Arrays go through ReadObject, which uses the reader registered for their type, while
            // scalar values are read directly.
            Vector2[] launcherPositions = input.ReadObject<Vector2[]>();
            Vector2[] launchVects = input.ReadObject<Vector2[]>();
            float[] launchDelays = input.ReadObject<float[]>();
            Vector2 goalPos = input.ReadVector2();
            Single goalGravity = input.ReadSingle();
            float goalActDistance = input.ReadSingle();
            string backgroundCue = input.ReadString();
            string strumUpCue = input.ReadString();
            string strumDownCue = input.ReadString();
            string collideCue = input.ReadString();
            float cueTimerLength = input.ReadSingle();
            int[] comboCounts = input.ReadObject<int[]>();
            int[] ballCounts = input.ReadObject<int[]>();
            int[] maxComboCounts = input.ReadObject<int[]>();
            int[] ballCountTransitions = input.ReadObject<int[]>();

            // The constructor arguments follow the read order, with the name first.
            return new Level(
                name, envModName, goalName, launcherName, numBalls, totalTime,
                levelWidth, levelHeight, launcherPositions, launchVects, launchDelays, goalPos,
                goalGravity, goalActDistance, backgroundCue, strumUpCue, strumDownCue, collideCue,
                cueTimerLength, comboCounts, ballCounts, maxComboCounts, ballCountTransitions);
        }
    }
}
