using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
    /// <summary>
    /// Static access point so any state can reach the shared gamepad set.
    /// </summary>
    static public class XInputHelper
    {
        //Gamepads
        private static GamePads gamePads = new GamePads();

        public static GamePads GamePads
        {
            get { return gamePads; }
        }

        /// <summary>
        /// Update the state of each gamepad and determine if any new users have connected.
        /// </summary>
        /// <param name="game"></param>
        public static void Update(Game game, KeyboardState keyState, Level.LevelState lvlState)
        {
            // Keyboard state and level state are passed through so gamepads can be driven from the
            // keyboard bindings in Settings.
            gamePads.Update(game, keyState, lvlState);
        }

    }
}
