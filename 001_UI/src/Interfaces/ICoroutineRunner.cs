using System.Collections;
using UnityEngine;

namespace Interfaces
{
    /// <summary>
    /// Позволяет обычным классам запускать корутины Unity.
    /// </summary>
    public interface ICoroutineRunner
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine routine);
    }
}
