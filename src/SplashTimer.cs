/*
 * Timer that waits a fixed delay of 0.75, passed to the base Timer, and then calls the callback
 * given to its constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class SplashTimer : Timer
    {
        #region Fields

        private const float DELAY = 0.75f;
        private SplashCallback callback;

        #endregion

        #region Initialization

        public SplashTimer(SplashCallback callback)
            : base(DELAY)
        {
            this.callback = callback;
        }

        #endregion

        #region Core Methods

        /// <summary>
        /// Runs when the base Timer expires. A null callback throws here.
        /// </summary>
        protected override void Expire()
        {
            callback();
        }
        #endregion

        public delegate void SplashCallback();
    }
}
