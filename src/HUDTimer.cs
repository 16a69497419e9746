/*
 * Timer that reports a lost level through the callback given at construction each time the base
 * timer expires.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion



namespace DordeRa
{
    public class HUDTimer : Timer
    {
        public delegate void HUDCallback(Level.LevelState levelState);
        private HUDCallback callback;

        public HUDTimer(float totalTime, HUDCallback callback) : base(totalTime)
        {
            this.callback = callback;
            
        }

        protected override void Expire()
        {
            callback.Invoke(Level.LevelState.Lost);
        }
    }
}
