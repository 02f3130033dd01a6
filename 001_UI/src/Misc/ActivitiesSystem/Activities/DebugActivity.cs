/*
 * A placeholder activity whose Tick, Terminate and Complete do nothing, so it ends only when a
 * caller sets IsFinished through its public setter.
 */
using UnityEngine;

namespace Misc.ActivitiesSystem.Activities
{
    /// <summary>
    /// Активность-заглушка
    /// </summary>
    public class DebugActivity : IActivity, ICompletable, ITerminated
    {
        public bool IsFinished { get; set; }

        public void Tick()
        {
            
        }

        public void Terminate()
        {
           
        }

        public void Complete()
        {
            
        }
    }
}
