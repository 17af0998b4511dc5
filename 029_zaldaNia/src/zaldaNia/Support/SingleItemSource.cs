using System;
using System.ComponentModel;
using System.Windows.Controls;
using zaldaNia.Canvas.Geometry.Structs;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Support
{
  /// <summary>
  /// Enumerator for a single value.
  /// </summary>
  /// <typeparam name="T">The value type</typeparam>
  public sealed class SingleItemSource<T> : System.Collections.Generic.IEnumerator<T>
  {
      /// <summary>
      /// Initializes a new instance of the <see cref="SingleItemSource{T}"/> class.
      /// </summary>
      /// <param name="value">The value to enumerate.</param>
      public SingleItemSource(T value)
      {
          this.value = value;
      }

      public object Current
      {
          // Returns the value regardless of MoveNext, including before the first call and after
          // the end.
          get { return value; }
      }

      T System.Collections.Generic.IEnumerator<T>.Current
      {
          get { return value; }
      }

      /// <summary>
      /// Holds nothing that needs releasing.
      /// </summary>
      public void Dispose()
      {
      }

      public bool MoveNext()
      {
          // Yields the value exactly once per pass; Reset allows one more pass.
          if (enumerated)
              return false;
          enumerated = true;
          return true;
      }

      public void Reset()
      {
          enumerated = false;
      }

      /// <summary>
      /// The value to enumerate.
      /// </summary>
      private readonly T value;
      /// <summary>
      /// Flag if the value has been enumerated.
      /// </summary>
      private bool enumerated;
  } 
}
