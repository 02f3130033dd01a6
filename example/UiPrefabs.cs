// Host part (no Unity counterpart): small helpers the UI test scene builds its prefabs with, over
// SerializedFieldFiller: objects with a RectTransform, a filled component on a new child, items
// added to a serialized list, and Unity's empty (never null) serialized lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
    internal static class UiPrefabs
    {
        /// <summary>A new object with a RectTransform, under parent when one is given.</summary>
        public static GameObject NewUiObject(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            return gameObject;
        }

        /// <summary>A new object carrying T, under parent: preset sets values first, then every
        /// other reference is filled.</summary>
        public static T Create<T>(string name, Transform parent = null, Action<T> preset = null) where T : Component
        {
            var component = NewUiObject(name, parent).AddComponent<T>();
            preset?.Invoke(component);
            SerializedFieldFiller.Fill(component);
            return component;
        }

        /// <summary>Adds count new children carrying T (each preset, then filled) to the list field
        /// of owner.</summary>
        public static List<T> AddItems<T>(Component owner, string listField, int count, Action<T, int> preset = null)
            where T : Component
        {
            var list = (List<T>)SerializedFieldFiller.Get(owner, listField);
            if (list == null)
            {
                list = new List<T>();
                SerializedFieldFiller.Set(owner, listField, list);
            }
            for (int i = 0; i < count; i++)
            {
                int index = i;
                list.Add(Create<T>(listField.TrimStart('_') + index, owner.transform, item => preset?.Invoke(item, index)));
            }
            return list;
        }

        /// <summary>Unity reads an unset serialized list as an empty one: every component under root
        /// gets an empty list where its serialized list field is null.</summary>
        public static void EmptyLists(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo field in SerializedFieldFiller.SerializedFields(behaviour.GetType()))
                {
                    if (field.FieldType.IsGenericType && typeof(IList).IsAssignableFrom(field.FieldType)
                        && field.GetValue(behaviour) == null)
                    {
                        field.SetValue(behaviour, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }

        public static T Get<T>(object target, string fieldName) => (T)SerializedFieldFiller.Get(target, fieldName);

        public static void Set(object target, string fieldName, object value) => SerializedFieldFiller.Set(target, fieldName, value);
    }
}
