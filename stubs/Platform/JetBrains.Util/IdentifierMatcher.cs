// Stand-in for the platform's matcher of identifiers by a filter: the filter's characters in order, without regard to case.
using System.Collections.Generic;
namespace JetBrains.Util
{
  public sealed class IdentifierMatcher
  {
    private readonly string myFilter;

    public IdentifierMatcher(string filter)
    {
      myFilter = filter ?? "";
    }

    /// <summary>The indexes of the text's characters that match the filter's, in order; null when the text doesn't match.</summary>
    public string Filter => myFilter;

    public int[] MatchingIndicies(string text)
    {
      var indexes = new List<int>();
      var next = 0;
      for (var i = 0; i < text.Length && next < myFilter.Length; i++)
        if (char.ToUpperInvariant(text[i]) == char.ToUpperInvariant(myFilter[next]))
        {
          indexes.Add(i);
          next++;
        }
      return next == myFilter.Length ? indexes.ToArray() : null;
    }

    public bool Matches(string text) => MatchingIndicies(text) != null;
  }
}
