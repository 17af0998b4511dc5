// Stand-in for the platform's collection over an enumerable: its empty one.
using System.Collections.Generic;

namespace JetBrains.Util.Collections
{
  public static class EnumerableCollection<T>
  {
    public static IReadOnlyCollection<T> Empty { get; } = new T[0];
  }
}
