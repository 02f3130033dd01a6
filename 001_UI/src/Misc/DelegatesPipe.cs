/*
 * Queue of deferred method calls that run one at a time, oldest first. Push stores a delegate's
 * target object, method name, delegate type and arguments. Execute dequeues the oldest entry,
 * rebuilds a delegate of the stored type by method name on the stored target, and invokes it
 * dynamically.
 */
using System;
using System.Collections.Generic;
using Classes;

namespace Misc
{
    public sealed class DelegatesPipe
    {
        private readonly Queue<DelegateData> _queue;

        private struct DelegateData
        {
            public object TargetMethodClassInstance;
            public string MethodName;
            public Type DelegateType;
            public object[] DelegateParams;
        }

        public DelegatesPipe()
        {
            _queue = new Queue<DelegateData>();
        }

        public bool IsEmpty => _queue.Count == 0;


        public void Push<T>(T target, params object[] delegateParams) where T : Delegate
        {
            // A static method has no target; that case is logged but still queued.
            if (target.Target == null)
            {
                ValravioLogger.LogError(0, "target.Target был null");
            }

            var data = new DelegateData()
            {
                TargetMethodClassInstance = target.Target,
                MethodName = target.Method.Name,
                DelegateType = target.GetType(),
                DelegateParams = delegateParams,
            };
            _queue.Enqueue(data);
        }

        public void Execute()
        {
            if (_queue.Count == 0)
            {
                // An empty queue makes Execute a no-op, so callers can call it without checking
                // IsEmpty.
                return;
            }

            DelegateData value = _queue.Dequeue();

            var del = Delegate.CreateDelegate(
                value.DelegateType,
                value.TargetMethodClassInstance,
                value.MethodName
            );
            // The stored arguments must fit the method's parameters at run time, and an exception
            // thrown by the method arrives wrapped in TargetInvocationException.
            del.DynamicInvoke(value.DelegateParams);
        }
    }
}
