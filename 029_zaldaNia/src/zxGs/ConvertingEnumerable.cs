using System.Collections;
using System.Collections.Generic;

namespace zxGs
{
  /// <summary>
  /// Lazy wrapper: nothing is converted until enumeration, and each enumeration restarts the
  /// source.
  /// </summary>
  internal sealed class ConvertingEnumerable<TSource, TResult> : IEnumerable<TResult>, IEnumerable
  {
    private readonly IEnumerable<TSource> source;

    public ConvertingEnumerable(IEnumerable<TSource> source)
    {
      this.source = source;
    }

    IEnumerator<TResult> IEnumerable<TResult>.GetEnumerator()
    {
      // The generic enumerator wraps the source enumerator in a converter, and the non-generic
      // one returns the same converted items.
      return (IEnumerator<TResult>) new B38r<TSource, TResult>(this.source.GetEnumerator());
    }

    public IEnumerator GetEnumerator() => ((IEnumerable<TResult>) this).GetEnumerator();
  }
}
