/*
 * Runs a callback as a one-step activity. Tick invokes it and finishes, and Complete only calls
 * Tick, so every call of either invokes the callback again.
 */
using System;
using Classes;

namespace Misc.ActivitiesSystem.Activities
{
    public class NotifyingActivity : IActivity, ICompletable
    {
        private Action _calledMethod;

        public bool IsFinished { get; private set; }

        public NotifyingActivity(Action calledMethod)
        {
            _calledMethod = calledMethod;
        }

        public void Tick()
        {
            _calledMethod();
            IsFinished = true;
        }

        public void Complete()
        {
            Tick();
        }
    }
}
