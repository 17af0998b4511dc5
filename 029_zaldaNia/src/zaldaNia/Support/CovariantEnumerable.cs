using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// A generic wrapping iterable that can be used to return 
  /// an Iterable&lt;T&gt; from an Iterable&lt;R&gt; where R implements T.
  /// </summary>
  /// <typeparam name="R">The type of the wrapped Iterable.
  /// </typeparam>
  /// <typeparam name="T">The type of the returned Iterable,
  /// which R must implement. The returned iterator will iterate over all
  /// Objects that the underlying Iterators of type R generate which are also instances
  /// of T.</typeparam>
  public sealed class CovariantEnumerable<R, T> : IEnumerable<T> where R : T
  {
    private readonly IEnumerable<R> wrapped;

    /// <summary>
    /// Creates a new instance that wraps the given Iterable.
    /// </summary>
    /// <param name="wrapped">An Iterable of elements that implement T.
    /// </param>
    public CovariantEnumerable(IEnumerable<R> wrapped)
    {
      this.wrapped = wrapped;
    }

    /// <summary>
    /// Each element of type R is handed out as a T through a CastingEnumerator. The constraint R :
    /// T makes this conversion valid.
    /// </summary>
    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return new CastingEnumerator<R, T>(wrapped.GetEnumerator());
    }

    /// <summary>
    /// Returns an enumerator over the wrapped sequence.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return wrapped.GetEnumerator();
    }
  }
}
