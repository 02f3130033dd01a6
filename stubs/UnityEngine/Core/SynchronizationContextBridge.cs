// Stand-in for Unity's UnitySynchronizationContext: continuations posted from other threads
// (async/await, Post) run on the frame loop's thread during the next frame.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    internal sealed class SynchronizationContextBridge : SynchronizationContext
    {
        private static readonly SynchronizationContextBridge Instance = new();
        private static readonly Queue<(SendOrPostCallback, object)> Posted = new();

        internal static void Install()
        {
            if (Current != Instance)
            {
                SetSynchronizationContext(Instance);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (Posted)
            {
                Posted.Enqueue((d, state));
            }
        }

        /// <summary>
        /// The callback runs at once on the caller's thread, whereas Unity's context, when called
        /// from another thread, queues it for the main thread and waits.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => d(state);

        internal static void RunPosted()
        {
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (Posted)
                {
                    if (Posted.Count == 0)
                    {
                        return;
                    }
                    item = Posted.Dequeue();
                }
                try
                {
                    item.d(item.state);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Clear()
        {
            lock (Posted)
            {
                Posted.Clear();
            }
        }
    }
}
