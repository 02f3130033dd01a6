// Stand-in for Unity's Component, Behaviour and MonoBehaviour. Messages (Awake, OnEnable, Start,
// Update, ...) are found by reflection and called by the stand-in frame loop (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        internal void AttachTo(GameObject go)
        {
            _gameObject = go;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                Engine.OnBehaviourEnabledChanged(this);
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        // Life-cycle state kept by the frame loop.
        internal bool AwakeCalled;
        internal bool EnabledCalled;
        internal bool StartCalled;
        internal readonly List<Coroutine> Coroutines = new();

        /// <summary>
        /// Only the IEnumerator form is offered here, and StopCoroutine below takes only a
        /// Coroutine; Unity also accepts a method name for both and an IEnumerator for stopping.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (gameObject is not null && !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            Engine.RegisterCoroutine(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
            {
                return;
            }
            routine.Stop();
            Coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                StopCoroutine(c);
            }
        }
    }
}
