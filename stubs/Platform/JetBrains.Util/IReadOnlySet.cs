// Stand-in for the platform's read-only set.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public interface IReadOnlySet<T> : IReadOnlyCollection<T>
  {
    bool Contains(T item);
  }
}
