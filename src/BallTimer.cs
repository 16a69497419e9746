/*
 * Runs a countdown through the Timer base class and calls the BallCallback supplied at
 * construction when Expire runs.
 */
namespace DordeRa
{
    public class BallTimer : Timer
    {
        public BallTimer(float totalTime, BallCallback callback)
            : base(totalTime)
        {
            this.callback = callback;
        }

        public delegate void BallCallback();
        BallCallback callback;

        protected override void Expire()
        {
            this.callback();
        }
    }
}
