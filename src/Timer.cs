/*
 * Abstract countdown: Update adds elapsed time and calls the subclass's Expire once the total is
 * reached, then subtracts the total so any overshoot counts toward the next cycle. Example: total
 * 10, elapsed 9.5 and Update(1) call Expire and leave 0.5. Expire runs at most once per Update
 * call, even if the step spans several totals.
 */
namespace DordeRa
{
    public abstract class Timer
    {
        protected abstract void Expire();
        private double totalTime;
        private double elapsedTime;

        public double TotalTime
        {
            get { return totalTime; }
        }

        public double ElapsedTime
        {
            get { return elapsedTime; }
        }

        public double RemainingTime
        {
            get { return totalTime - elapsedTime; }
        }

        public Timer(double totalTime)
        {
            this.totalTime = totalTime;
        }

        public void Update(double timeElapsed)
        {
            elapsedTime += timeElapsed;
            if (elapsedTime >= totalTime)
            {
                Expire();
                //carry over the extra time
                this.elapsedTime -= totalTime;
            }
        }
    }
}
