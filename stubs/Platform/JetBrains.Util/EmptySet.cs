// Stand-in for the platform's empty set.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class EmptySet<T>
  {
    public static readonly ISet<T> Instance = new HashSet<T>();
  }
}
