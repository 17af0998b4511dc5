// Stand-in for the platform's comparer of objects by their identity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JetBrains.Util.DataStructures.Collections
{
  public sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
  {
    public static readonly ReferenceEqualityComparer<T> Default = new ReferenceEqualityComparer<T>();

    public bool Equals(T x, T y) => ReferenceEquals(x, y);

    public int GetHashCode(T obj) => obj == null ? 0 : RuntimeHelpers.GetHashCode(obj);
  }
}
