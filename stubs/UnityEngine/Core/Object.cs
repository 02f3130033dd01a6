// Stand-in for Unity's UnityEngine.Object: names, ids, Instantiate (whole-hierarchy copies),
// Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType and Unity's "destroyed
// object equals null" comparison.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        private static int _nextInstanceId = 1;

        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);
        private string _name = "";

        // Set when the object has been destroyed: from then on it compares equal to null.
        internal bool IsDestroyed;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : _name;
            set
            {
                if (this is Component c && c.gameObject is not null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override int GetHashCode() => _instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            // Unity compares a destroyed object equal to null.
            return other is null && IsDestroyed;
        }

        /// <summary>
        /// Only the IsDestroyed flag makes an object count as null here, whereas Unity's comparison
        /// also reports as null a MonoBehaviour made with new, which has no engine-side object
        /// behind it.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed;
            bool bNull = b is null || b.IsDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
            => (T) CloneObject(original, null, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T) CloneObject(original, parent, position, rotation);

        private static Object CloneObject(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject so)
            {
                return ObjectCloner.CloneScriptableObject(so);
            }

            GameObject sourceGo = original as GameObject ?? ((Component) original).gameObject;
            Engine.BeginLoading();
            Dictionary<Object, Object> map;
            try
            {
                map = ObjectCloner.CloneHierarchy(sourceGo);
                var copyGo = (GameObject) map[sourceGo];
                copyGo.name = sourceGo.name + "(Clone)";
                if (parent != null)
                {
                    copyGo.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copyGo.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    copyGo.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.EndLoading();
            }
            return map[original];
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, 0f);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Engine.LiveGameObjects)
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    result.Add(t);
                }
                foreach (Component c in go.ComponentList)
                {
                    if (c is T tc && !c.IsDestroyed)
                    {
                        result.Add(tc);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
