/*
 * Waits a given number of seconds of frame time, counting down by Time.deltaTime on each Tick.
 */
using Classes;

namespace Misc.ActivitiesSystem.Activities
{
    public class DelayActivity : IActivity, ITerminated
    {
        private float _remainTime;
        private bool _isTerminating;
        public bool IsFinished { get; private set; }

        public DelayActivity(float time)
        {
            AssertsManager.AssertByCond(time < 0f, "Время ожидания не может быть отрицательным!");
            _remainTime = time;
        }

        public void Tick()
        {
            _remainTime -= UnityEngine.Time.deltaTime;
            // Terminate only raises a flag, so finishing is reported on the following Tick. For
            // example, a 2 second delay ticked in 0.5 s steps finishes on the fourth Tick.
            if(_isTerminating || _remainTime <= 0f)
                IsFinished = true;
        }

        public void Terminate()
        {
            _isTerminating = true;
        }
    }
}
