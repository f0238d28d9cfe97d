// Stand-in for the Godot 3 engine API, which can't run here: the untyped Godot.Collections containers.
using System.Collections;
using System.Collections.Generic;

namespace Godot.Collections
{
    public class Array : IList, IEnumerable<object>
    {
        readonly List<object> items = new List<object>();
        public Array() { }
        public Array(IEnumerable collection) { foreach (var o in collection) items.Add(o); }
        public Array(params object[] array) { items.AddRange(array); }
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => items;
        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void CopyTo(System.Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IEnumerator<object> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Dictionary : IDictionary
    {
        readonly System.Collections.Generic.Dictionary<object, object> items = new System.Collections.Generic.Dictionary<object, object>();
        /// <summary>
        /// A missing key reads as null in this stub, unlike Godot's Dictionary, which throws
        /// KeyNotFoundException.
        /// </summary>
        public object this[object key] { get => items.TryGetValue(key, out var v) ? v : null; set => items[key] = value; }
        public ICollection Keys => items.Keys;
        public ICollection Values => items.Values;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => items;
        public void Add(object key, object value) => items.Add(key, value);
        public void Clear() => items.Clear();
        public bool Contains(object key) => items.ContainsKey(key);
        public bool ContainsKey(object key) => items.ContainsKey(key);
        public void Remove(object key) => items.Remove(key);
        public void CopyTo(System.Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IDictionaryEnumerator GetEnumerator() => ((IDictionary)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
