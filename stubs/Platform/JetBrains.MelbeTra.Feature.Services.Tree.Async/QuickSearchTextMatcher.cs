// Stand-in for the platform's matcher of a browser's quick search: a text matches that holds the search text (in quotes or
// not), ignoring case; its score has 8 set when the text holds it with the same case too.
using System;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public sealed class QuickSearchTextMatcher
  {
    private readonly string myPattern;

    public QuickSearchTextMatcher(string searchText)
    {
      myPattern = (searchText ?? string.Empty).Trim('"');
    }

    /// <summary>The score of the last match.</summary>
    public int CurrentScore { get; private set; }

    public bool Matches(string text)
    {
      text = text ?? string.Empty;
      CurrentScore = text.IndexOf(myPattern, StringComparison.Ordinal) >= 0 ? 8 : 0;
      return CurrentScore != 0 || text.IndexOf(myPattern, StringComparison.OrdinalIgnoreCase) >= 0;
    }
  }
}
