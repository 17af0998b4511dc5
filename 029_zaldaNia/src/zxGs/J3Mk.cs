/*
 * Holds a set of references that also accepts null. Non-null items are stored as keys of a
 * dictionary, and a separate flag records whether null was added. Count, Contains, Remove and
 * enumeration all combine the two, and null is enumerated after the keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  internal class J3Mk<T> : ICollection<T> where T : class {
    private readonly Dictionary<T, T> items = new Dictionary<T, T>();
    private bool containsNull;

    public J3Mk() {
    }

    public J3Mk([Fxfb] IEnumerable<T> elements) {
      foreach (T element in elements) {
        Add(element);
      }
    }
    
    public void Add([CanBeNull] T item) {
      if (item != null) {
        // Adding an existing item overwrites its entry with itself, so duplicates are not stored
        // twice.
        items[item] = item;
      } else {
        // Null is counted at most once, however often it is added.
        containsNull = true;
      }
    }

    public void Clear() {
      containsNull = false;
      items.Clear();
    }

    public bool Contains([CanBeNull] T item) {
      if (item != null) {
        return items.ContainsKey(item);
      } else {
        return containsNull;
      }
    }

    public virtual void a([Fxfb] IEnumerable<T> elements) {
      foreach (T element in elements) {
        Add(element);
      }
    }

    /// <summary>
    /// Keys are copied first, and null, if present, goes in the slot after them. The array needs
    /// room for Count elements starting at arrayIndex.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex) {
      foreach (KeyValuePair<T, T> entry in items) {
        array[arrayIndex++] = entry.Key;
      }
      if (containsNull) {
        array[arrayIndex] = default(T);
      }
    }

    public bool Remove([CanBeNull] T item) {
      if (item != null) {
        return items.Remove(item);
      }
      if (containsNull) {
        containsNull = false;
        return true;
      }
      return false;
    }

    public int Count {
      get {
        return items.Count + (containsNull ? 1 : 0);
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    public IEnumerator<T> GetEnumerator() {
      if (containsNull) {
        // When null is present, the key enumerator is chained with a single-item enumerator that
        // yields null.
        return new i3L9<T, T, T>(items.Keys.GetEnumerator(), new SingleItemEnumerator<T>(null));
      } else {
        return items.Keys.GetEnumerator();
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }
}
