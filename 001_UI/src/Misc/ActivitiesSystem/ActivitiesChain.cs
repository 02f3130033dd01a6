using System.Collections.Generic;
using Classes;

namespace Misc.ActivitiesSystem
{
    /// <summary>
    /// Представляет цепочку активностей, выполняющихся друг за другом.
    /// Завершает работу после окончания работы всех активностей
    /// Можно использовать для создания сложных последовательностей активностей, требующих строгого порядка выполнения.
    /// </summary>
    public class ActivitiesChain : IActivity, ICompletable, ITerminated, IAppendable
    {
        /// <summary>
        /// The first node is the running activity; it is removed once it reports finished.
        /// </summary>
        private LinkedList<IActivity> _activities;

        public bool IsFinished { get; private set; }

        /// <summary>
        /// The list is used directly, not copied, so later changes to it affect this chain.
        /// </summary>
        public ActivitiesChain(LinkedList<IActivity> activities)
        {
            _activities = activities;
        }

        public ActivitiesChain(params IActivity[] activities)
        {
            _activities = new LinkedList<IActivity>();
            foreach (var activity in activities)
                _activities.AddLast(activity);
        }
        public void Tick()
        {
            // Only the head is ticked, so an activity finishing here starts its successor on the
            // next tick, not this one.
            if (_activities.Count > 0)
            {
                var activeActivity = _activities.First.Value;

                activeActivity.Tick();
                if (activeActivity.IsFinished)
                    _activities.RemoveFirst();
            }

            // An empty chain finishes on its first tick.
            if (_activities.Count == 0)
                IsFinished = true;
        }

        public void Terminate()
        {
            foreach (var activity in _activities)
                if (activity is ITerminated terminated)
                    terminated.Terminate();
            // After Terminate the list is empty, so the next tick marks the chain finished.
            _activities.Clear();
        }

        public void Complete()
        {
            // Activities that cannot complete are terminated instead, so none is left running.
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

        /// <summary>
        /// Добавляет активити в конец массива. Можно вызывать после Start или после AppendAfterLast для создания чата активити
        /// </summary>
        public void AppendAfterLast(IActivity activity)
        {
            _activities.AddLast(activity);
        }

        /// <summary>
        /// Добавляет активити вторым элементом очереди. Можно вызывать после Start или после AppendAfterLast для создания чата активити
        /// </summary>
        public void AppendAfterActive(IActivity activity)
        {
            // The chain must not be empty; with no first node this throws.
            _activities.AddAfter(_activities.First, activity);
        }
    }
}
