// Stand-in for the IDE's tracker of the text searches that the host's find dialog runs (the host's, not rebuilt): the
// parameters of each search told as it starts, while the tracker is enabled, and the search cancelled.
using JetBrains.DataFlow;

namespace JetBrains.IDE.TextSearch
{
  public interface ITextSearchTracker
  {
    IProperty<bool> IsEnabled { get; }

    IProperty<TextSearchParameters> SearchParameters { get; }

    void CancelSearch();
  }
}
