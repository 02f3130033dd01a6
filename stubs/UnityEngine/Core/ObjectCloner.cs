// Stand-in for Unity's Instantiate copy: the whole hierarchy with its components; serialized
// fields (public or [SerializeField], not [NonSerialized]) of project types and every field of
// the stand-in's own components are copied, and references inside the copy point to the copies.
// Delegates (runtime listeners) are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Dictionary<Object, Object> CloneHierarchy(GameObject source)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            CreateObjects(source, null, map, pairs);
            var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach ((Component src, Component dst) in pairs)
            {
                CopyFields(src, dst, map, visited);
            }
            return map;
        }

        internal static ScriptableObject CloneScriptableObject(ScriptableObject source)
        {
            var copy = (ScriptableObject) Activator.CreateInstance(source.GetType(), true);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [source] = copy };
            CopyFields(source, copy, map, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = source.name + "(Clone)";
            return copy;
        }

        private static void CreateObjects(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            var types = new List<Type>();
            if (src.transform is RectTransform)
            {
                types.Add(typeof(RectTransform));
            }
            var dst = new GameObject(src.name, types.ToArray());
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.MoveToScene(SceneManagement.SceneManager.GetActiveScene());
            if (!src.activeSelf)
            {
                dst.SetActive(false);
            }
            map[src] = dst;
            if (parent is not null)
            {
                dst.transform.SetParent(parent, false);
            }
            foreach (Component c in src.ComponentList)
            {
                if (c.IsDestroyed)
                {
                    continue;
                }
                Component copy = c is Transform ? dst.transform : dst.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.Children)
            {
                CreateObjects(child.gameObject, dst.transform, map, pairs);
            }
        }

        private static IEnumerable<FieldInfo> FieldsToCopy(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == EngineAssembly;
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
                    t == typeof(MonoBehaviour) || t == typeof(ScriptableObject))
                {
                    continue;
                }
                if (t == typeof(Transform))
                {
                    // The hierarchy is rebuilt by CreateObjects; only the placement is copied.
                    foreach (string n in new[] { "_localPosition", "_localRotation", "_localScale" })
                    {
                        yield return t.GetField(n, BindingFlags.Instance | BindingFlags.NonPublic);
                    }
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineType || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map,
            Dictionary<object, object> visited)
        {
            foreach (FieldInfo f in FieldsToCopy(src.GetType()))
            {
                object value = f.GetValue(src);
                f.SetValue(dst, CopyValue(value, map, visited));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map,
            Dictionary<object, object> visited)
        {
            switch (value)
            {
                // A null field of a project class stays null in the copy, whereas Unity's
                // serializer has no null for [Serializable] custom classes and gives the clone a
                // fresh instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string:
                    return value;
                case Delegate:
                    return null;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == EngineAssembly || type.Namespace?.StartsWith("System") == true)
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, boxed, map, visited);
                return boxed;
            }
            // The visited map keeps shared references shared and closes cycles, whereas Unity's
            // serializer copies each reference to a plain class separately, so two fields sharing
            // one object get two objects in the clone.
            if (visited.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType()!, array.Length);
                visited[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map, visited), i);
                }
                return newArray;
            }
            if (value is IList list && type.IsGenericType)
            {
                var newList = (IList) Activator.CreateInstance(type);
                visited[value] = newList;
                foreach (object item in list)
                {
                    if (item is Delegate)
                    {
                        continue;
                    }
                    newList.Add(CopyValue(item, map, visited));
                }
                return newList;
            }
            // Unity does not serialize dictionaries, so its clone keeps the field's initializer
            // value, while here the copy shares the source's object.
            if (type.Namespace?.StartsWith("System") == true)
            {
                // Framework objects (IPAddress, dictionaries...) are shared, not copied.
                return value;
            }
            // Any project class is copied, with or without [Serializable], and keeps its runtime
            // type, whereas Unity copies only [Serializable] classes and stores them as the
            // field's declared type.
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            visited[value] = instance;
            CopyFields(value, instance, map, visited);
            return instance;
        }
    }
}
