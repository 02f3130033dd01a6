// Stand-in for Unity's GameObject: a named holder of components with a Transform, active state,
// layer, tag and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new();
        private bool _activeSelf = true;
        private Transform _transform;
        internal Scene OwnScene;

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            OwnScene = SceneManager.GetActiveScene();
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            _transform = rect ? new RectTransform() : new Transform();
            _transform.AttachTo(this);
            ComponentList.Add(_transform);
            Engine.RegisterGameObject(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any value is stored here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here; Unity reports an error for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene => transform.root.gameObject.OwnScene;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
            => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                Engine.OnHierarchyActiveChanged(this, isActive);
            }
        }

        internal void MoveToScene(Scene s)
        {
            OwnScene = s;
        }

        // Replaces the plain Transform with a RectTransform (as Unity does when a UI component
        // is added), keeping the hierarchy and the local placement.
        internal RectTransform UpgradeToRectTransform()
        {
            if (_transform is RectTransform rt)
            {
                return rt;
            }
            var newTransform = new RectTransform();
            newTransform.AttachTo(this);
            newTransform.TakeOver(_transform);
            int i = ComponentList.IndexOf(_transform);
            ComponentList[i] = newTransform;
            _transform.IsDestroyed = true;
            _transform = newTransform;
            return newTransform;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                return UpgradeToRectTransform();
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            foreach (RequireComponent req in componentType
                         .GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
            {
                foreach (Type needed in req.Types)
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var component = (Component) Activator.CreateInstance(componentType, true);
            component.AttachTo(this);
            ComponentList.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        internal void RemoveComponent(Component c)
        {
            ComponentList.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in ComponentList)
            {
                if (c is T t && !c.IsDestroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
            => ComponentList.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.IsDestroyed);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
            => ComponentList.Where(c => !c.IsDestroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children)
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        /// <summary>
        /// Names are compared whole, so a '/'-separated path is not walked as in Unity; among
        /// active objects with that name, the one registered first is returned.
        /// </summary>
        public static GameObject Find(string name)
            => Engine.LiveGameObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }
}
