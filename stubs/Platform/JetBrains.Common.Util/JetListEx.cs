// Stand-in for the common library's conversion of a sequence into a list of another item type.
using System.Collections;
using System.Linq;

namespace JetBrains.Common.Util
{
  public static class JetListEx
  {
    /// <summary>The items, each cast to T, in a new list.</summary>
    public static JetList<T> CastList<T>(this IEnumerable source) => new JetList<T>(source.Cast<T>());
  }
}
