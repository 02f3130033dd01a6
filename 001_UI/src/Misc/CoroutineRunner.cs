/*
 * Wraps Unity's coroutine start and stop behind ICoroutineRunner, asserting each argument is
 * non-null before passing it to the base MonoBehaviour methods.
 */
using System.Collections;
using UnityEngine;
using Interfaces;

namespace Misc
{
    public class CoroutineRunner : MonoBehaviour, ICoroutineRunner
    {
        public Coroutine StartCoroutine(IEnumerator routineMethod)
        {
            Classes.AssertsManager.AssertByNull(routineMethod);

            return base.StartCoroutine(routineMethod);
        }

        public void StopCoroutine(Coroutine routineObject) 
        {
            Classes.AssertsManager.AssertByNull(routineObject);

            base.StopCoroutine(routineObject);
        }
    }
}
