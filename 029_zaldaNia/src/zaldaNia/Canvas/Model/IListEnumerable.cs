/*
 * An enumerable that also exposes its element count and read-only access by index.
 */
using System.Collections.Generic;

namespace zaldaNia.Canvas.Model
{
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public interface IListEnumerable<T> : IEnumerable<T>
  {
      int Count { get; }
      T this[int i] { get; }
  }
}
