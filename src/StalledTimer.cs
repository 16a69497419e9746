/*
 * Countdown built on Timer that calls the StalledCallback given at construction when Expire runs.
 */
namespace DordeRa
{
    public class StalledTimer : Timer
    {
        public StalledTimer(float totalTime, StalledCallback callback)
            : base(totalTime)
        {
            this.callback = callback;
        }

        public delegate void StalledCallback();
        StalledCallback callback;

        protected override void Expire()
        {
            this.callback();
        }
    }
}
