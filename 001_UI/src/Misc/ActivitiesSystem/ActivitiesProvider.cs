using System.Collections.Generic;
using Misc;
using Classes;

namespace Misc.ActivitiesSystem
{
    /// <summary>
    /// Класс предназначенный для управления выполнением игровых активностей.
    /// Предоставляет возможности для запуска активностей (IActivity), управления их состоянием и обработки их прогресса.
    /// </summary>
    public class ActivitiesProvider : IActivitiesProvider
    {
        /// <summary>
        /// Activities in list order; each one still here is ticked every frame.
        /// </summary>
        private List<IActivity> _activitiesHandles;

        public ActivitiesProvider()
        {
            _activitiesHandles = new List<IActivity>();
        }

        /// <summary>
        /// Запускает указанную активность, добавляя ее в список обрабатываемых провайдером активностей.
        /// </summary>
        public void Start(IActivity activity)
        {
            AssertsManager.AssertByNull(activity);
            // Adding the same activity twice ticks it twice per frame.
            _activitiesHandles.Add(activity);
        }
        
        /// <summary>
        /// Вызывает метод Tick для всех активных активностей.
        /// Если внутри Tick один из IActivity завершит свое выполнение - он будет удален из списка
        /// </summary>
        public void Tick()
        {
            for (var i = 0; i < _activitiesHandles.Count; i++)
            {
                var activity = _activitiesHandles[i];
                activity.Tick();
                if (activity.IsFinished)
                {
                    // Stepping the index back keeps the next item from being skipped after
                    // removal.
                    _activitiesHandles.Remove(activity);
                    i--;
                }
            }
        }

        /// <summary>
        /// Прерывает выполнение активити, вызывая у нее метод Terminate
        /// </summary>
        public void Terminate(IActivity activity)
        {
            AssertsManager.AssertByNull(activity);
            if (!_activitiesHandles.Contains(activity))
                ValravioLogger.LogError(0,"При вызове Terminate не удалось найти Activity в коллекции");
            // Activities that cannot be terminated are dropped without being notified.
            if (activity is ITerminated terminated)
                terminated.Terminate();
            // Removal still runs if the activity was not found, which only logs an error.
            _activitiesHandles.Remove(activity);
        }

        /// <summary>
        /// Завершает выполнение указанной активности, вызывая ее метод Complete. После выполнения Complete активность больше не будет обрабатываться,
        /// и ее выполнение завершается
        /// </summary>
        public void Complete(IActivity activity)
        {
            AssertsManager.AssertByNull(activity);
            if (!_activitiesHandles.Contains(activity))
                ValravioLogger.LogError(0,"При вызове Complete не удалось найти Activity в коллекции");
            if (activity is ICompletable completable)
                completable.Complete();
            else if (activity is ITerminated terminated)
                terminated.Terminate();
            _activitiesHandles.Remove(activity);
        }

        /// <summary>
        /// Добавляет еще одну активность, после выполнения активности handle (второй элемент в очереди activity)
        /// </summary>
        public void AppendAfterActive(ref IActivity handle, IActivity activity)
        {
            AssertsManager.AssertByNull(handle);
            AssertsManager.AssertByNull(activity);
            if (!_activitiesHandles.Contains(handle))
                ValravioLogger.LogError(0,"При вызове AppendAfterActive не удалось найти Activity в коллекции");
            if (handle is ActivitiesChain activitiesChain)
            {
                activitiesChain.AppendAfterActive(activity);
            }
            else
            {
                // A single activity becomes a chain holding it and the new one, and the caller's
                // handle is swapped to that chain.
                IActivity newHandle = new ActivitiesChain(new[] { handle, activity });
                // If the handle was not found, IndexOf returns -1 and this throws after the error
                // is logged.
                _activitiesHandles[_activitiesHandles.IndexOf(handle)] = newHandle;
                // Callers must use the updated handle, because the old one is no longer tracked.
                handle = newHandle;
            }
        }
        
        /// <summary>
        /// Добавляет еще одну активность, после выполнения handle
        /// </summary>
        public void AppendAfterLast(ref IActivity handle, IActivity activity)
        {
            AssertsManager.AssertByNull(handle);
            AssertsManager.AssertByNull(activity);
            if (!_activitiesHandles.Contains(handle))
                ValravioLogger.LogError(0,"При вызове AppendAfterLast не удалось найти Activity в коллекции");
            if (handle is ActivitiesChain activitiesChain)
            {
                activitiesChain.AppendAfterLast(activity);
            }
            else
            {
                IActivity newHandle = new ActivitiesChain(new[] { handle, activity });
                _activitiesHandles[_activitiesHandles.IndexOf(handle)] = newHandle;
                handle = newHandle;
            }
        }
    }
}
