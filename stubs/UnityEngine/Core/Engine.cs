// Stand-in for Unity's player loop: keeps the live objects, calls MonoBehaviour messages by
// reflection in Unity's order, runs coroutines, delayed destruction and scene switches. The
// host drives it through Host (Host.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> LiveGameObjects = new();
        private static readonly List<MonoBehaviour> Behaviours = new();
        private static readonly List<Coroutine> AllCoroutines = new();
        private static readonly List<(Object obj, float time)> PendingDestroy = new();
        private static readonly List<MonoBehaviour> DeferredWake = new();
        private static int _loadingDepth;

        internal static bool QuitRequested;
        // Set once the quit has been carried out at the end of a frame.
        internal static bool QuitProcessed;
        internal static int ExitCode;

        // ---- registration ----

        internal static void RegisterGameObject(GameObject go)
        {
            LiveGameObjects.Add(go);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is not MonoBehaviour mb)
            {
                return;
            }
            Behaviours.Add(mb);
            if (_loadingDepth > 0)
            {
                DeferredWake.Add(mb);
            }
            else if (mb.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        internal static void RegisterCoroutine(Coroutine c)
        {
            AllCoroutines.Add(c);
        }

        // Scene building and Instantiate run in loading mode: Awake/OnEnable wait until every
        // serialized value has been set, as when Unity deserializes a scene or a prefab.
        internal static void BeginLoading()
        {
            _loadingDepth++;
        }

        internal static void EndLoading()
        {
            _loadingDepth--;
            if (_loadingDepth > 0)
            {
                return;
            }
            MonoBehaviour[] toWake = DeferredWake.ToArray();
            DeferredWake.Clear();
            foreach (MonoBehaviour mb in toWake)
            {
                if (!mb.IsDestroyed && mb.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.AwakeCalled)
            {
                mb.AwakeCalled = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.EnabledCalled && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
            {
                mb.EnabledCalled = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.EnabledCalled)
            {
                return;
            }
            mb.EnabledCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            var affected = new List<MonoBehaviour>();
            CollectAffected(go, affected, true);
            foreach (MonoBehaviour mb in affected)
            {
                if (active)
                {
                    if (_loadingDepth > 0 && !mb.AwakeCalled)
                    {
                        continue;
                    }
                    Wake(mb);
                }
                else
                {
                    Disable(mb);
                    // Unity stops the coroutines of a deactivated object.
                    mb.StopAllCoroutines();
                }
            }
        }

        private static void CollectAffected(GameObject go, List<MonoBehaviour> result, bool isRoot)
        {
            if (!isRoot && !go.activeSelf)
            {
                return;
            }
            result.AddRange(go.ComponentList.OfType<MonoBehaviour>().Where(m => !m.IsDestroyed));
            foreach (Transform child in go.transform.Children.ToArray())
            {
                CollectAffected(child.gameObject, result, false);
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || mb.gameObject is null || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                if (_loadingDepth > 0 && !mb.AwakeCalled)
                {
                    return;
                }
                Wake(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Component c:
                    DestroyComponent(c, true);
                    break;
                default:
                    obj.IsDestroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.IsDestroyed)
            {
                return;
            }
            // Children first get their OnDisable, then everything gets OnDestroy.
            var all = new List<GameObject>();
            CollectSubtree(go, all);
            foreach (GameObject g in all)
            {
                foreach (MonoBehaviour mb in g.ComponentList.OfType<MonoBehaviour>())
                {
                    Disable(mb);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.ComponentList.ToArray())
                {
                    DestroyComponent(c, false);
                }
                g.IsDestroyed = true;
                LiveGameObjects.Remove(g);
            }
            go.transform.parent?.Children.Remove(go.transform);
        }

        private static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform.Children)
            {
                CollectSubtree(child.gameObject, result);
            }
        }

        private static void DestroyComponent(Component c, bool detach)
        {
            if (c.IsDestroyed)
            {
                return;
            }
            if (c is Transform && detach)
            {
                // Unity refuses to destroy a Transform; destroy the object instead.
                DestroyGameObject(c.gameObject);
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                if (mb.AwakeCalled)
                {
                    Send(mb, "OnDestroy");
                }
                Behaviours.Remove(mb);
            }
            c.IsDestroyed = true;
            if (detach)
            {
                c.gameObject.RemoveComponent(c);
            }
        }

        private static void ProcessDestroys()
        {
            if (PendingDestroy.Count == 0)
            {
                return;
            }
            var due = PendingDestroy.Where(p => p.time <= Time.time).ToList();
            PendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach ((Object obj, float _) in due)
            {
                DestroyNow(obj);
            }
        }

        // ---- messages ----

        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new();

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (MessageCache)
            {
                if (MessageCache.TryGetValue((type, message), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(message,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (found != null)
                    {
                        break;
                    }
                }
                MessageCache[(type, message)] = found;
                return found;
            }
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // Called through a delegate, so the call stack holds only the script's own frames
                // (no reflection stubs), as Unity's native calls do.
                ((Action) method.CreateDelegate(typeof(Action), mb))();
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
        }

        private static bool IsRunning(MonoBehaviour mb)
            => !mb.IsDestroyed && mb.EnabledCalled && mb.enabled && mb.gameObject.activeInHierarchy;

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb.StartCalled && mb.AwakeCalled && IsRunning(mb))
                {
                    mb.StartCalled = true;
                    Send(mb, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.StartCalled && IsRunning(mb))
                {
                    Send(mb, message);
                }
            }
        }

        private static void ResumeCoroutines(Coroutine.WaitKind phase)
        {
            foreach (Coroutine c in AllCoroutines.ToArray())
            {
                if (c.IsDone)
                {
                    continue;
                }
                if (c.Owner.IsDestroyed)
                {
                    c.Stop();
                    continue;
                }
                if (c.IsReady(phase))
                {
                    c.Step();
                }
            }
            AllCoroutines.RemoveAll(c => c.IsDone);
        }

        // ---- the frame ----

        internal static void RunFrame(float deltaTime)
        {
            SynchronizationContextBridge.Install();
            Time.AdvanceFrame(deltaTime);
            Input.BeginFrame();

            // Every fixed step that fits before Time.time runs, with no cap like Unity's
            // Time.maximumDeltaTime; for example, a 0.1 s frame with 0.02 s steps runs five
            // FixedUpdate rounds.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixedStep();
                RunStarts();
                Broadcast("FixedUpdate");
                ResumeCoroutines(Coroutine.WaitKind.FixedUpdate);
                Time.EndFixedStep();
            }

            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(Coroutine.WaitKind.Frame);
            SynchronizationContextBridge.RunPosted();
            Broadcast("LateUpdate");

            ProcessDestroys();
            SceneManager.ProcessPendingLoad();
            if (QuitRequested && !QuitProcessed)
            {
                SendQuit();
                // Unity saves PlayerPrefs when the player quits.
                PlayerPrefs.Save();
                QuitProcessed = true;
            }
        }

        // Unity sends OnApplicationQuit to every object when the player quits.
        internal static void SendQuit()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb.IsDestroyed && mb.AwakeCalled)
                {
                    Send(mb, "OnApplicationQuit");
                }
            }
        }

        // Destroys every object of the given scene (or of every scene when null), at once.
        internal static void DestroyScene(Scene? scene)
        {
            foreach (GameObject go in LiveGameObjects.ToArray())
            {
                if (go.IsDestroyed || go.transform.parent is not null)
                {
                    continue;
                }
                if (scene is null || go.scene == scene.Value)
                {
                    DestroyGameObject(go);
                }
            }
            PendingDestroy.RemoveAll(p => p.obj.IsDestroyed);
        }

        internal static void RunInLoadingMode(Action build)
        {
            BeginLoading();
            try
            {
                build();
            }
            finally
            {
                EndLoading();
            }
        }

        internal static void Reset()
        {
            // Like leaving play mode: the objects hear OnApplicationQuit before they go.
            if (!QuitProcessed)
            {
                SendQuit();
            }
            DestroyScene(null);
            LiveGameObjects.Clear();
            Behaviours.Clear();
            AllCoroutines.Clear();
            PendingDestroy.Clear();
            DeferredWake.Clear();
            _loadingDepth = 0;
            QuitRequested = false;
            QuitProcessed = false;
            ExitCode = 0;
            Time.Reset();
            Input.Reset();
            SynchronizationContextBridge.Clear();
        }
    }
}
