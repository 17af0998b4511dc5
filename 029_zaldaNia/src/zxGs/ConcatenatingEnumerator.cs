/*
 * Enumerates every item of a first enumerator and then every item of a second as one sequence of
 * T, with both element types bound to T by the generic constraints.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  internal sealed class ConcatenatingEnumerator<T, TFirst, TSecond> : IEnumerator<T>, IEnumerator, IDisposable where TFirst : T where TSecond : T {
    private readonly IEnumerator<TFirst> first;
    private readonly IEnumerator<TSecond> second;
    /// <summary>
    /// Stays true until the first enumerator runs out; after that MoveNext and Current use only the
    /// second, until Reset.
    /// </summary>
    private bool inFirst = true;

    public ConcatenatingEnumerator(IEnumerator<TFirst> first, IEnumerator<TSecond> second) {
      this.first = first;
      this.second = second;
    }

    #region Members

    public object Current {
      get {
        return this.inFirst ? (object)this.first.Current : (object)this.second.Current;
      }
    }

    T IEnumerator<T>.Current {
      get {
        if (!this.inFirst) {
          return (T)this.second.Current;
        } else {
          return (T)this.first.Current;
        }
      }
    }

    public void Dispose() {
      this.first.Dispose();
      this.second.Dispose();
    }

    public bool MoveNext() {
      if (this.inFirst) {
        while (this.first.MoveNext()) {
          return true;
        }

        // Switching here means later calls skip the exhausted first enumerator.
        this.inFirst = false;
      }

      return this.second.MoveNext();
    }

    public void Reset() {
      this.inFirst = true;
      this.first.Reset();
      this.second.Reset();
    }
    #endregion
  }
}
