/*
 * Timer subclass that stores a caller-supplied delegate at construction and invokes it, with no
 * arguments, when the base Timer expires.
 */
namespace DordeRa
{
    class BallCountTransitionTimer : Timer    //Delay before displaying number of balls left
    {
        public delegate void ExpireCallback();
        ExpireCallback callback;
        public BallCountTransitionTimer(float totalTime, ExpireCallback callback)
            : base(totalTime)
        {
            this.callback = callback;
        }

        protected override void Expire()
        {
            callback.Invoke();
        }
    }
}
