// Stand-in for the platform's abbreviation of names to a number of characters: a name that is longer keeps its first
// characters, the last of them replaced by an ellipsis, so that each fits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util.Text
{
  public static class StringAbbreviator<TItem>
  {
    public static Dictionary<TItem, string> Run(ICollection<TItem> items, Func<TItem, string> itemName, int maxChars) =>
      items.ToDictionary(item => item, item =>
      {
        var name = itemName(item) ?? string.Empty;
        return name.Length <= maxChars ? name : name.Substring(0, Math.Max(0, maxChars - 1)) + "…";
      });
  }
}
