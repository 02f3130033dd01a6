using System;
using System.Collections;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// What changed in an ObservableList: the item added or removed.
    /// </summary>
    public class ListChangedEventArgs<T> : EventArgs
    {
        public readonly T item;

        public ListChangedEventArgs(T item)
        {
            this.item = item;
        }
    }

    /// <summary>
    /// A list that raises ItemAdded after an item is added and ItemRemoved after an item is
    /// removed, so views can follow it.
    /// </summary>
    [Serializable]
    public class ObservableList<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        public delegate void ListChangedEventHandler(ObservableList<T> sender, ListChangedEventArgs<T> e);

        public event ListChangedEventHandler ItemAdded;
        public event ListChangedEventHandler ItemRemoved;

        public ObservableList()
        {
            _items = new List<T>();
        }

        public ObservableList(IEnumerable<T> items)
        {
            _items = new List<T>(items);
        }

        public int Count => _items.Count;

        public T this[int index] => _items[index];

        public void Add(T item)
        {
            _items.Add(item);
            ItemAdded?.Invoke(this, new ListChangedEventArgs<T>(item));
        }

        public bool Remove(T item)
        {
            if (!_items.Remove(item))
            {
                return false;
            }

            ItemRemoved?.Invoke(this, new ListChangedEventArgs<T>(item));
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = _items[index];
            _items.RemoveAt(index);
            ItemRemoved?.Invoke(this, new ListChangedEventArgs<T>(item));
        }

        /// <summary>
        /// Removes the items one by one from the end, raising ItemRemoved for each.
        /// </summary>
        public void Clear()
        {
            while (_items.Count > 0)
            {
                RemoveAt(_items.Count - 1);
            }
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
