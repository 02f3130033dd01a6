// Stand-in for Unity's coroutine types: Coroutine handles, YieldInstruction, WaitForSeconds,
// WaitForFixedUpdate, CustomYieldInstruction and WaitUntil.
// Nested IEnumerators run inside the same coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            Frame,
            FixedUpdate
        }

        private readonly Stack<IEnumerator> _stack = new();
        private WaitKind _kind;
        private float _resumeAt;
        private int _yieldFrame;
        private Coroutine _waitFor;

        internal readonly MonoBehaviour Owner;
        internal bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal bool IsReady(WaitKind phase)
        {
            if (_kind != phase)
            {
                return false;
            }
            // What waits for a frame resumes in a later frame than the one it yielded in.
            if (_kind == WaitKind.Frame && Time.frameCount <= _yieldFrame)
            {
                return false;
            }
            if (_waitFor != null)
            {
                return _waitFor.IsDone;
            }
            return Time.time >= _resumeAt;
        }

        internal void Stop()
        {
            IsDone = true;
            _stack.Clear();
        }

        // Runs the coroutine up to its next wait.
        internal void Step()
        {
            _waitFor = null;
            _resumeAt = 0f;
            _yieldFrame = Time.frameCount;
            while (_stack.Count > 0 && !IsDone)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, Owner);
                    Stop();
                    break;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case null:
                        _kind = WaitKind.Frame;
                        return;
                    case WaitForSeconds w:
                        _kind = WaitKind.Frame;
                        _resumeAt = Time.time + w.Seconds;
                        return;
                    case WaitForFixedUpdate:
                        _kind = WaitKind.FixedUpdate;
                        return;
                    case Coroutine c:
                        if (c.IsDone)
                        {
                            continue;
                        }
                        _kind = WaitKind.Frame;
                        _waitFor = c;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    // Any other value just waits one frame. Unity instead holds the coroutine
                    // until yield instructions such as AsyncOperation or WaitForEndOfFrame are
                    // due.
                    default:
                        _kind = WaitKind.Frame;
                        return;
                }
            }
            IsDone = true;
            Owner?.Coroutines.Remove(this);
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A yield instruction that waits while keepWaiting is true: the coroutine runs it as a nested
    // enumerator, checked once per frame.
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }
}
