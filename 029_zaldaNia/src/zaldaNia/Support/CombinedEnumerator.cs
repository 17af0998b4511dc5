/*
 * Enumerates two sequences back to back as one sequence of their common base type, first all items
 * of the first enumerator, then all items of the second.
 */
namespace zaldaNia.Support
{
  using System.Collections.Generic;

  public sealed class CombinedEnumerator<T, R, S> : IEnumerator<T>
  where R : T
  where S : T
  {
    private readonly IEnumerator<R> _first;
    private readonly IEnumerator<S> _second;
    /// <summary>
    /// True while the first enumerator may still yield items; it decides which enumerator Current
    /// reads.
    /// </summary>
    private bool _first1 = true;

    public CombinedEnumerator(IEnumerator<R> first, IEnumerator<S> second)
    {
      _first = first;
      _second = second;
    }

    T IEnumerator<T>.Current {
      get {
        if(_first1)
          return _first.Current;
        return _second.Current;
      }
    }

    public void Dispose()
    {
      _first.Dispose();
      _second.Dispose();
    }

    public bool MoveNext()
    {
      if(_first1) {
        while(_first.MoveNext()) {
          return true;
        }
        // From here on MoveNext advances only the second enumerator until Reset.
        _first1 = false;
      }
      return _second.MoveNext();
    }

    public void Reset()
    {
      _first1 = true;
      _first.Reset();
      _second.Reset();
    }

    public object Current {
      get {
        return _first1 ? _first.Current : (object) _second.Current;
      }
    }
  }
}
