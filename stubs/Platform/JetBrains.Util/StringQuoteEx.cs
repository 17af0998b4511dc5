// Stand-in for the platform's helpers of text: in double quotes, and items joined by a separator.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class StringQuoteEx
  {
    public static string Quote(this string text) => "\"" + text + "\"";

    public static string Join(this IEnumerable<string> items, string separator) => string.Join(separator, items);
  }
}
