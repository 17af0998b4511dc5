// Stand-in for the platform's reading of a list from its last item to its first.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class ListReverseEx
  {
    public static IEnumerable<T> Reverse<T>(this IList<T> list)
    {
      for (var i = list.Count - 1; i >= 0; i--)
        yield return list[i];
    }
  }
}
