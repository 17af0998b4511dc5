// Stand-in for the coverage workspace's makers of its serializable sequences: an empty one, and one of a sequence's items.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.Workspace.Contract
{
  public static class CustomEnumerable
  {
    public static CustomEnumerable<T> Empty<T>() => new CustomEnumerable<T>(Enumerable.Empty<T>());

    public static CustomEnumerable<T> ToCustomEnumerable<T>(this IEnumerable<T> items) => new CustomEnumerable<T>(items);
  }
}
