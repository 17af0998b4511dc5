/*
 * Enumerates exactly one value: the first MoveNext returns true and later calls return false until
 * Reset. Current returns the stored value whatever the position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  /// <summary>A simple enumerator that just returns one single value.</summary>
  internal sealed class SingleItemEnumerator<T> : IEnumerator<T>, IEnumerator, IDisposable {
    private readonly T value;
    /// <summary>
    /// Set by the first MoveNext and cleared only by Reset.
    /// </summary>
    private bool moved;

    public SingleItemEnumerator(T value) {
      this.value = value;
    }

    T IEnumerator<T>.Current {
      get {
        return value;
      }
    }

    public void Dispose() {
    }

    public bool MoveNext() {
      if (moved)
        return false;
      moved = true;
      return true;
    }

    public void Reset() {
      moved = false;
    }

    public object Current {
      get {
        return value;
      }
    }
  }
}
