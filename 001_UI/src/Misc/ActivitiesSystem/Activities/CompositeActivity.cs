/*
 * Runs a pool of activities side by side. Each Tick advances every remaining child once and drops
 * the children that report IsFinished, so the composite finishes on the Tick in which its last
 * child ends. Terminate and Complete pass the call on to each child through whichever of
 * ITerminated or ICompletable it implements, and then empty the pool.
 */
using System.Collections.Generic;

namespace Misc.ActivitiesSystem.Activities
{
    /// <summary>
    /// Класс, предназначенный для работы с множеством как параллельными активностями.
    /// Завершает исполнение после выполнения всех активностей в пуле. 
    /// </summary>
    public class CompositeActivity : IActivity, ICompletable, ITerminated
    {
        /// <summary>
        /// Shrinks as children finish, and an empty list is the only thing that marks the composite
        /// as finished.
        /// </summary>
        private List<IActivity> _activities;
        public bool IsFinished { get; private set; }

        public CompositeActivity(params IActivity[] activities)
        {
            _activities = new List<IActivity>(activities);
        }

        public void Tick()
        {
            for (var i = 0; i < _activities.Count; i++)
            {
                var activity = _activities[i];
                activity.Tick();
                if (activity.IsFinished)
                {
                    _activities.Remove(activity);
                    // Removing shifts the next element into slot i, so the index steps back to
                    // avoid skipping it.
                    i--;
                }
            }

            // With no activities given to the constructor, the first Tick finishes at once.
            if (_activities.Count == 0)
                IsFinished = true;
        }

        public void Terminate()
        {
            foreach (var activity in _activities)
                if (activity is ITerminated terminated)
                    terminated.Terminate();
            // IsFinished stays false here; the next Tick finds the list empty and sets it.
            _activities.Clear();
        }

        public void Complete()
        {
            foreach (var activity in _activities)
            {
                if (activity is ICompletable completable)
                    completable.Complete();
                else if (activity is ITerminated terminated)
                    terminated.Terminate();
            }
            _activities.Clear();
            IsFinished = true;
        }
    }
}
