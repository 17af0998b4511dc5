// Stand-in for the platform's wildcard: '*' stands for any text and '?' for one character; the whole text must match.
using System.Text.RegularExpressions;

namespace JetBrains.Util
{
  public sealed class Wildcard
  {
    private readonly Regex myRegex;

    public Wildcard(string pattern, bool caseSensitive)
    {
      myRegex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
        caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
    }

    public bool IsMatch(string text) => text != null && myRegex.IsMatch(text);
  }
}
