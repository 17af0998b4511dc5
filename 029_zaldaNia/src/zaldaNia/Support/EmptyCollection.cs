using System;
using System.Collections.Generic;
namespace zaldaNia.Support
{
	/// <summary>
	/// Read-only collection with no elements; share Instance instead of allocating new ones.
	/// </summary>
	public sealed class EmptyCollection<T> : ICollection<T>
	{
    /// <summary>
    /// The shared empty instance.
    /// </summary>
    public static readonly ICollection<T> Instance = new EmptyCollection<T>();

    /// <summary>
    /// Not supported, since empty.
    /// </summary>
    /// <param name="item"> </param>
    public void Add(T item)
    {
      // Adding is the only mutating call that throws; Clear and Remove do nothing or return false,
      // so callers may clear it safely.
      throw new System.NotSupportedException("This is an empty collection.");
    }

    /// <summary>
    /// Does nothing, since empty.
    /// </summary>
    public void Clear()
    {
      // empty
    }

    /// <summary>
    /// Always returns <c>false</c>.
    /// </summary>
    /// <param name="item"> </param>
    /// <returns>Always <c>false</c>.</returns>
    public bool Contains(T item)
    {
      return false;
    }

    /// <summary>
    /// Does nothing, since empty.
    /// </summary>
    /// <param name="array"> </param>
    /// <param name="arrayIndex"> </param>
    public void CopyTo(T[] array, int arrayIndex)
    {
      // empty
    }

    /// <summary>
    /// Always returns <c>false</c>.
    /// </summary>
    /// <param name="item"> </param>
    /// <returns>Always <c>false</c>.</returns>
    public bool Remove(T item)
    {
      return false;
    }

    /// <summary>
    /// Always returns <c>true</c>.
    /// </summary>
    /// <value>Always <c>true</c>.</value>
    public bool IsReadOnly
    {
      get { return true; }
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    /// <value>Always 0.</value>
    public int Count
    {
      get { return 0; }
    }

    /// <summary>
    /// Always returns the shared empty enumerator <see cref="EmptyEnumerator{T}.Instance"/>.
    /// </summary>
    /// <returns>
    /// Always returns the shared empty enumerator <see cref="EmptyEnumerator{T}.Instance"/>.
    /// </returns>
    public IEnumerator<T> GetEnumerator()
    {
      return EmptyEnumerator<T>.Instance;
    }

    /// <summary>
    /// Always returns the shared empty enumerator <see cref="EmptyEnumerator{T}.Instance"/>.
    /// </summary>
    /// <returns>
    /// Always returns the shared empty enumerator <see cref="EmptyEnumerator{T}.Instance"/>.
    /// </returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return EmptyEnumerator<T>.Instance;
    }
  }
}
