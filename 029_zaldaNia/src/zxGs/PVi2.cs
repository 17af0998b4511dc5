using System;
using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  /// <summary>
  /// Implements a read-only wrapper that combines new and removed events from two other collections.
  /// </summary>
  internal class PVi2<T, TPart1, TPart2> : IDisposable, mVGL<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    where TPart1 : T
    where TPart2 : T {
    private readonly mVGL<TPart1> first;
    private readonly mVGL<TPart2> second;

    /// <summary>Raised whenever an item is added to the wrapped collections.</summary>
    public event EventHandler<vxXj<T>> ItemAdded;

    /// <summary>Raised whenever an item is removed from the wrapped collections.</summary>
    public event EventHandler<vxXj<T>> ItemRemoved;

    /// <summary>Raised whenever an item is changed in the wrapped collections.</summary>
    public event EventHandler<vxXj<T>> ItemChanged;

    /// <summary>Creates an instance of <see cref="T:zaldaNia.Utils.CombinedCollection`2" />.</summary>
    public PVi2(mVGL<TPart1> coll1, mVGL<TPart2> coll2) {
      first = coll1;
      second = coll2;
      // Each handler subscribed here has a matching removal in Dispose. Until then, both sources
      // keep this wrapper alive.
      first.ItemAdded += new EventHandler<vxXj<TPart1>>(OnFirstItemAdded);
      second.ItemAdded += new EventHandler<vxXj<TPart2>>(OnSecondItemAdded);
      first.ItemRemoved += new EventHandler<vxXj<TPart1>>(OnFirstItemRemoved);
      second.ItemRemoved += new EventHandler<vxXj<TPart2>>(OnSecondItemRemoved);
      first.ItemChanged += new EventHandler<vxXj<TPart1>>(OnFirstItemChanged);
      second.ItemChanged += new EventHandler<vxXj<TPart2>>(OnSecondItemChanged);
    }

    void OnSecondItemAdded(object sender, vxXj<TPart2> args) {
      if (ItemAdded == null)
        return;
      // The item is re-wrapped as T, so subscribers see one event type whichever source raised it.
      ItemAdded(this, new vxXj<T>(args.Item));
    }

    void OnFirstItemAdded(object sender, vxXj<TPart1> args) {
      if (ItemAdded == null)
        return;
      ItemAdded(this, new vxXj<T>(args.Item));
    }

    void OnSecondItemChanged(object sender, vxXj<TPart2> args) {
      if (ItemChanged == null)
        return;
      ItemChanged(this, new vxXj<T>(args.Item));
    }

    void OnFirstItemChanged(object sender, vxXj<TPart1> args) {
      if (ItemChanged == null)
        return;
      ItemChanged(this, new vxXj<T>(args.Item));
    }

    void OnSecondItemRemoved(object sender, vxXj<TPart2> args) {
      if (ItemRemoved == null)
        return;
      ItemRemoved(this, new vxXj<T>(args.Item));
    }

    void OnFirstItemRemoved(object sender, vxXj<TPart1> args) {
      if (ItemRemoved == null)
        return;
      ItemRemoved(this, new vxXj<T>(args.Item));
    }

    public void Add(T item) {
      throw new NotSupportedException();
    }

    public void Clear() {
      first.Clear();
      second.Clear();
    }

    public bool Contains(T item) {
      // Each source is asked only for items of its own part type. An item of neither type is never
      // contained.
      return (item is TPart1 part1 && first.Contains(part1)) || (item is TPart2 part2 && second.Contains(part2));
    }

    /// <summary>
    /// Copies the elements of the combined collections to an <see cref="T:System.Array" />, starting at a particular <see cref="T:System.Array" /> index.
    /// </summary>
    /// <param name="array">one-dimensional array that is the destination of the elements copied from the combined collections. The <see cref="T:System.Array" /> must have zero-based indexing.</param>
    /// <param name="arrayIndex">zero-based index in <paramref name="array" /> at which copying begins</param>
    public void CopyTo(T[] array, int arrayIndex) {
      // The size check runs before any write, so a short array throws without partial copies.
      // Length 5, index 2 and Count 4 gives 6 > 5, which throws.
      if (array.Length < arrayIndex + Count)
        throw new ArgumentException("Array too small!");
      using (var enumerator = GetEnumerator()) {
        while (enumerator.MoveNext()) {
          var item = enumerator.Current;
          array[arrayIndex++] = item;
        }
      }
    }

    public bool Remove(T item) {
      throw new NotSupportedException();
    }

    public int Count {
      get {
        // Computed on each access. An item held by both sources is counted twice.
        return first.Count + second.Count;
      }
    }

    public bool IsReadOnly {
      get {
        return true;
      }
    }

    public IEnumerator<T> GetEnumerator() {
      // Fresh enumerators are taken from both sources on each call, so enumeration reflects their
      // current contents.
      return new i3L9<T, TPart1, TPart2>(first.GetEnumerator(), second.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public void Dispose() {
      // Removal relies on delegate equality by target and method, so new delegates here match the
      // ones added in the constructor.
      first.ItemAdded -= new EventHandler<vxXj<TPart1>>(OnFirstItemAdded);
      second.ItemAdded -= new EventHandler<vxXj<TPart2>>(OnSecondItemAdded);
      first.ItemRemoved -= new EventHandler<vxXj<TPart1>>(OnFirstItemRemoved);
      second.ItemRemoved -= new EventHandler<vxXj<TPart2>>(OnSecondItemRemoved);
      first.ItemChanged -= new EventHandler<vxXj<TPart1>>(OnFirstItemChanged);
      second.ItemChanged -= new EventHandler<vxXj<TPart2>>(OnSecondItemChanged);
    }
  }
}
