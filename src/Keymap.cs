using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    /// <summary>
    /// A general mapping class to keep track of keyboard input if we
    /// allow for keybinding
    /// </summary>
    class Keymap
    {
        private Dictionary<GamePadKeys, List<Keys>> bindings;

        public Keymap()
        {
            bindings = new Dictionary<GamePadKeys, List<Keys>>();
        }

        /// <summary>
        /// Replaces any existing binding, so each gamepad key maps to exactly one keyboard key.
        /// </summary>
        public void Add(GamePadKeys gk, Keys k)
        {
            List<Keys> keys = new List<Keys>();
            keys.Add(k);

            if (bindings.ContainsKey(gk))
            {
                bindings.Remove(gk);
                bindings.Add(gk, keys);
            }
            else
            {
                bindings.Add(gk, keys);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when gk has never been added.
        /// </summary>
        public Keys Get(GamePadKeys gk)
        {
            return bindings[gk][0];
        }
    }
}
