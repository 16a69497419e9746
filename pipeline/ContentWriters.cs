/*
 * Turns the build-time content classes into compiled content that the game's runtime readers load.
 * GameWriter gives every writer the runtime reader and runtime type names, and each concrete
 * writer puts its fields out in one fixed order that the named reader has to consume in the same
 * order. Fields are written in two ways. Primitives and vectors go through Write and are read back
 * raw. Strings, arrays and nested content classes sent through WriteObject are handed to the
 * pipeline's writer for their type. This is how EnviromodManagerWriter's arrays reach
 * FiringEnviromodWriter and ObstacleWriter, and how a firing object's animations reach
 * AnimationWriter.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace DordeRa.Pipeline
{
    /// <summary>
    /// Base for the game's writers: names the game's reader and target type.
    /// </summary>
    public abstract class GameWriter<T> : ContentTypeWriter<T>
    {
        /// <summary>
        /// Short type names without namespace or assembly; the two overrides below add both.
        /// </summary>
        private readonly string reader;
        private readonly string target;

        protected GameWriter(string reader, string target)
        {
            this.reader = reader;
            this.target = target;
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            // Builds an assembly-qualified name: for example, reader "LevelReader" gives
            // "DordeRa.LevelReader, DordeRa", which is the type name followed by the assembly
            // name.
            return "DordeRa." + reader + ", DordeRa";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            // The same pattern for the runtime type, so "Level" gives "DordeRa.Level, DordeRa".
            return "DordeRa." + target + ", DordeRa";
        }
    }

    /// <summary>
    /// Writes Level's constructor arguments in order, as LevelReader reads them.
    /// </summary>
    [ContentTypeWriter]
    public class LevelWriter : GameWriter<LevelContent>
    {
        public LevelWriter() : base("LevelReader", "Level") { }

        protected override void Write(ContentWriter output, LevelContent value)
        {
            // These strings go through the binary Write(string), which throws on a null string, so
            // each of these fields has to be set in the level source.
            output.Write(value.envModName);
            output.Write(value.goalName);
            output.Write(value.launcherName);
            output.Write(value.numBalls);
            output.Write(value.totalTime);
            output.Write(value.levelWidth);
            output.Write(value.levelHeight);
            // The arrays go through WriteObject, so the reader has to take them back with
            // ReadObject and not as raw values.
            output.WriteObject(value.launcherPositions);
            output.WriteObject(value.launchVects);
            output.WriteObject(value.launchDelays);
            // A Vector2 written with Write is stored as its two floats, X then Y.
            output.Write(value.goalPos);
            output.Write(value.goalGravity);
            output.Write(value.goalActDistance);
            output.Write(value.backgroundCue);
            output.Write(value.strumUpCue);
            output.Write(value.strumDownCue);
            output.Write(value.collideCue);
            output.Write(value.cueTimerLength);
            output.WriteObject(value.comboCounts);
            output.WriteObject(value.ballCounts);
            output.WriteObject(value.maxComboCounts);
            output.WriteObject(value.ballCountTransitions);
        }
    }

    /// <summary>
    /// Writes the firing objects, then the obstacles, as EnviromodManagerReader reads them.
    /// </summary>
    [ContentTypeWriter]
    public class EnviromodManagerWriter : GameWriter<EnviromodManagerContent>
    {
        public EnviromodManagerWriter() : base("EnviromodManagerReader", "EnviromodManager") { }

        protected override void Write(ContentWriter output, EnviromodManagerContent value)
        {
            // A missing list becomes an empty array, so a level with no obstacles or no firing
            // objects still writes two arrays and the reader never meets a null.
            output.WriteObject(value.firingEnviromods ?? new FiringEnviromodContent[0]);
            output.WriteObject(value.obstacles ?? new ObstacleContent[0]);
        }
    }

    [ContentTypeWriter]
    public class FiringEnviromodWriter : GameWriter<FiringEnviromodContent>
    {
        public FiringEnviromodWriter() : base("FiringEnviromodReader", "FiringEnviromod") { }

        protected override void Write(ContentWriter output, FiringEnviromodContent value)
        {
            // Every string and nested animation here goes through WriteObject; the three
            // animations are serialized by AnimationWriter.
            output.WriteObject(value.assetName);
            output.WriteObject(value.restTexture);
            output.WriteObject(value.stalledTexture);
            output.WriteObject(value.hasBallAnim);
            output.WriteObject(value.firingAnim);
            output.WriteObject(value.stallAnim);
            output.WriteObject(value.cueName);
            output.WriteObject(value.color);
            output.WriteObject(value.position);
            // The four physics values are written raw as floats, between the WriteObject fields on
            // either side of them.
            output.Write(value.cannonPower);
            output.Write(value.initAngle);
            output.Write(value.finalAngle);
            output.Write(value.rotRate);
            output.WriteObject(value.rotType);
            // A null motionData is written as an empty string, so the reader always gets a string.
            output.WriteObject(value.motionData ?? "");
            output.Write(value.collideTime);
        }
    }

    [ContentTypeWriter]
    public class ObstacleWriter : GameWriter<ObstacleContent>
    {
        public ObstacleWriter() : base("ObstacleReader", "Obstacle") { }

        protected override void Write(ContentWriter output, ObstacleContent value)
        {
            // The type string is written first, ahead of the rest of the obstacle's fields.
            output.WriteObject(value.type);
            output.WriteObject(value.assetName);
            output.WriteObject(value.position);
            output.Write(value.collideTime);
            output.Write(value.angle);
            output.WriteObject(value.motionData ?? "");
        }
    }

    [ContentTypeWriter]
    public class AnimationWriter : GameWriter<AnimationContent>
    {
        public AnimationWriter() : base("AnimationReader", "Animation") { }

        protected override void Write(ContentWriter output, AnimationContent value)
        {
            // The frames name goes through WriteObject, while the frame count, width and length
            // are raw values.
            output.WriteObject(value.framesName);
            output.Write(value.numFrames);
            output.Write(value.frameWidth);
            output.Write(value.timeLength);
        }
    }
}
