/*
 * Holds one GamePadHelper for each player index One to Four and gives indexed access by
 * PlayerIndex. Each frame it updates every helper with the same keyboard state and level state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace DordeRa
{
    public class GamePads
    {
        private GamePadHelper[] gamePads = new GamePadHelper[] {new GamePadHelper(PlayerIndex.One), new GamePadHelper(PlayerIndex.Two),
                                                                new GamePadHelper(PlayerIndex.Three), new GamePadHelper(PlayerIndex.Four)};

        /// <summary>
        /// Gets the gamepad helper assoc. with the Microsoft.Xna.Framework.PlayerIndex given.
        /// </summary>
        public GamePadHelper this[PlayerIndex player]
        {
            get
            {
                // The cast works because PlayerIndex One to Four convert to 0 to 3, which matches
                // the array order.
                return gamePads[(int)player];
            }
        }

        public void Update(Game game, KeyboardState keyState, Level.LevelState lvlState)
        {
            foreach (GamePadHelper gamePad in gamePads)
            {
                gamePad.Update(game, keyState, lvlState);
            }
        }
    }
}
