using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// A read-only collection that contains only a single item. Not the same as ReadOnlyCollection!
  /// </summary>
  /// <typeparam name="T"/>
  public sealed class SingleItemCollection<T> : NodeLayoutAdapter<T>, ICollection<T> where T : class
  {
    public SingleItemCollection(T value) : base(value) {}

    /// <summary>
    /// The collection is read-only.
    /// </summary>
    /// <exception cref="System.NotSupportedException">Always.</exception>
    public void Add(T item)
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// The collection is read-only.
    /// </summary>
    /// <exception cref="System.NotSupportedException">Always.</exception>
    public void Clear()
    {
      throw new System.NotSupportedException();
    }

    /// <seealso cref="ICollection{T}.Contains"/>
    public bool Contains(T item)
    {
      // This is a reference comparison, not Equals.
      return value == item;
    }

    /// <seealso cref="ICollection{T}.CopyTo"/>
    public void CopyTo(T[] array, int arrayIndex)
    {
        // Writes only the single value; the caller must size the array to hold one item at
        // arrayIndex.
        array[arrayIndex] = value;
    }

    /// <summary>
    /// The collection is read-only.
    /// </summary>
    /// <exception cref="System.NotSupportedException">Always.</exception>
    public bool Remove(T item)
    {
      throw new System.NotSupportedException();
    }

    /// <seealso cref="ICollection{T}.IsReadOnly"/>
    public bool IsReadOnly
    {
      get { return true; }
    }
  }
}
