/*
 * Holds the game's configurable settings as public fields: the media path, the window title, the
 * chosen controller type and a keyboard key for each gamepad input of four players. Save writes
 * the whole instance to an XML file with XmlSerializer, and the static Load reads one back as a
 * new instance. Every public instance field is therefore part of the file format.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class Settings
    {
        public string MediaPath = "";

        public string WindowTitle = "Audiball";

        /// <summary>
        /// Standard is 0 and Guitar is 1. XmlSerializer writes the member name, so renaming a
        /// member breaks existing files.
        /// </summary>
        public enum ControllerType
        {
            Standard,
            Guitar,
            /// <summary>
            /// Total is 2, the count of the types above it.
            /// </summary>
            Total//2
        }
        public ControllerType controllerType = ControllerType.Standard;

        // Player1
        public Keys Player1Start = Keys.P;
        public Keys Player1Back = Keys.LeftShift;
        public Keys Player1A = Keys.Q;
        public Keys Player1B = Keys.W;
        public Keys Player1X = Keys.R;
        public Keys Player1Y = Keys.E;

        public Keys Player1ThumbstickLeftXmin = Keys.Z;
        public Keys Player1ThumbstickLeftXmax = Keys.X;
        public Keys Player1ThumbstickLeftYmin = Keys.C;
        public Keys Player1ThumbstickLeftYmax = Keys.V;

        public Keys Player1Left = Keys.Left;
        public Keys Player1Right = Keys.Right;
        public Keys Player1Down = Keys.Down;
        public Keys Player1Up = Keys.Up;

        /// <summary>
        /// The left trigger, right trigger and left shoulder all map to the same key, T.
        /// </summary>
        public Keys Player1LeftTrigger = Keys.T;
        public Keys Player1RightTrigger = Keys.T;
        public Keys Player1LeftShoulder = Keys.T;
        public Keys Player1RightShoulder = Keys.D2;

        // Player2
        public Keys Player2Start = Keys.RightControl;
        public Keys Player2Back = Keys.RightShift;
        public Keys Player2A = Keys.Home;
        public Keys Player2B = Keys.End;
        public Keys Player2X = Keys.PageUp;
        public Keys Player2Y = Keys.PageDown;

        /// <summary>
        /// Player 2's thumbstick and directional pad share the arrow keys, which are also Player
        /// 1's directional keys.
        /// </summary>
        public Keys Player2ThumbstickLeftXmin = Keys.Left;
        public Keys Player2ThumbstickLeftXmax = Keys.Right;
        public Keys Player2ThumbstickLeftYmin = Keys.Down;
        public Keys Player2ThumbstickLeftYmax = Keys.Up;

        public Keys Player2Left = Keys.Left;
        public Keys Player2Right = Keys.Right;
        public Keys Player2Down = Keys.Down;
        public Keys Player2Up = Keys.Up;

        public Keys Player2LeftTrigger = Keys.Insert;
        public Keys Player2RightTrigger = Keys.Delete;
        public Keys Player2LeftShoulder = Keys.D3;
        public Keys Player2RightShoulder = Keys.D4;

        // Player3
        public Keys Player3Start = Keys.P;
        public Keys Player3Back = Keys.LeftShift;
        public Keys Player3A = Keys.Q;
        public Keys Player3B = Keys.W;
        public Keys Player3X = Keys.R;
        public Keys Player3Y = Keys.E;

        public Keys Player3ThumbstickLeftXmin = Keys.Z;
        public Keys Player3ThumbstickLeftXmax = Keys.X;
        public Keys Player3ThumbstickLeftYmin = Keys.C;
        public Keys Player3ThumbstickLeftYmax = Keys.V;

        public Keys Player3Left = Keys.Left;
        public Keys Player3Right = Keys.Right;
        public Keys Player3Down = Keys.Down;
        public Keys Player3Up = Keys.Up;

        /// <summary>
        /// Unlike Player 1, these triggers use Q and E, the same keys as this player's A and Y. The
        /// rest of Player 3 copies Player 1.
        /// </summary>
        public Keys Player3LeftTrigger = Keys.Q;
        public Keys Player3RightTrigger = Keys.E;
        public Keys Player3LeftShoulder = Keys.T;
        public Keys Player3RightShoulder = Keys.D2;

        // Player4
        public Keys Player4Start = Keys.RightControl;
        /// <summary>
        /// Player 4, including the Start key above, copies Player 2's keys throughout.
        /// </summary>
        public Keys Player4Back = Keys.RightShift;
        public Keys Player4A = Keys.Home;
        public Keys Player4B = Keys.End;
        public Keys Player4X = Keys.PageUp;
        public Keys Player4Y = Keys.PageDown;

        public Keys Player4ThumbstickLeftXmin = Keys.Left;
        public Keys Player4ThumbstickLeftXmax = Keys.Right;
        public Keys Player4ThumbstickLeftYmin = Keys.Down;
        public Keys Player4ThumbstickLeftYmax = Keys.Up;

        public Keys Player4Left = Keys.Left;
        public Keys Player4Right = Keys.Right;
        public Keys Player4Down = Keys.Down;
        public Keys Player4Up = Keys.Up;

        public Keys Player4LeftTrigger = Keys.Insert;
        public Keys Player4RightTrigger = Keys.Delete;
        public Keys Player4LeftShoulder = Keys.D3;
        public Keys Player4RightShoulder = Keys.D4;

        /// <summary>
        /// Overwrites any existing file; the stream is closed even if writing fails.
        /// </summary>
        public void Save(string filename)
        {
            Stream stream = File.Create(filename);
            try
            {
                // The serializer writes public instance fields only, so the static envmodTimers is
                // never saved.
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(stream, this);
            }
            finally
            {
                stream.Close();
            }
        }

        public static Settings Load(string filename)
        {
            // OpenRead throws if the file does not exist, and nothing in this method catches that.
            Stream stream = File.OpenRead(filename);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                // Deserialize builds a fresh Settings through the field initializers and then sets
                // only the fields found in the XML. A field missing from an older file keeps its
                // default. The finally block closes the stream after the result is computed.
                return (Settings)serializer.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }
        }
        /// <summary>
        /// Six fixed values, the first being 0. Because they are static, every instance shares
        /// them.
        /// </summary>
        public static float[] envmodTimers = { 0.0f, 5.0f, 5.0f, 4.0f, 4.0f, 3.0f };
    }
}
