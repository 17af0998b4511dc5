namespace zaldaNia.jalsaTro.Util
{
  /// <summary>
  /// An iterator for collections.
  /// </summary>
  public interface IForwardIterator
  {
    /// <summary>
    /// Indicates if there are more objects in the collection that this
    /// iterator depicts.
    /// </summary>
    bool HasNext { get; }

    /// <summary>
    /// Returns the next object in the collection and moves the iterator one
    /// position forward.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">If there is no next object.</exception>
    object Next();

    /// <summary>
    /// Removes the last object returned by the <see cref="Next"/> method.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// If <see cref="Next"/> was not yet called or the last object has already been removed.
    /// </exception>
    /// <exception cref="System.NotSupportedException">If the backing collection does not support this opreation.</exception>
    void Remove();
  }


  /// <summary>
  /// A position-based iterator for collections.
  /// </summary>
  public interface IBidirectionalIterator : IForwardIterator
  {
    /// <summary>
    /// Indicates if there are more objects preceding the position of the iterator.
    /// </summary>
    bool HasPrevious { get; }

    /// <summary>
    /// Returns the object preceding the iterator's position and moves the
    /// iterator one position backwards.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">If there is no previous object.</exception>
    object Previous();

    /// <summary>
    /// Returns the index of the next object in the collection.
    /// </summary>
    int NextIndex();

    /// <summary>
    /// Returns the index of the previous object in the collection.
    /// </summary>
    int PreviousIndex();

    /// <summary>
    /// Replaces the last object returned by either <see cref="IForwardIterator.Next"/> or <see cref="Previous"/> by the given one.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// If there was no previous call to <see cref="IForwardIterator.Next"/> or <see cref="Previous"/> or the last object was already removed.
    /// </exception>
    /// <exception cref="System.NotSupportedException">If the backing collection does not support this opreation.</exception>
    void Set(object o);

    /// <summary>
    /// Adds a new object to the collection.
    /// </summary>
    /// <exception cref="System.NotSupportedException">If the backing collection does not support this opreation.</exception>
    void Add(object o);
  }
}
