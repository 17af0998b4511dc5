// Stand-in for the product's result of a search that hands its occurrences in as it finds them, and tells its callback
// when it is done.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class AsyncSearchResult
  {
    private readonly List<IOccurrence> myOccurrences = new List<IOccurrence>();

    public AsyncSearchResult()
    {
      Callback = new SearchCallback();
    }

    /// <summary>The occurrences handed in so far.</summary>
    public IList<IOccurrence> Occurrences => myOccurrences;

    public SearchCallback Callback { get; }

    public void Add(IEnumerable<IOccurrence> occurrences) => myOccurrences.AddRange(occurrences);

    public class SearchCallback
    {
      /// <summary>Whether the search is done.</summary>
      public bool IsCompleted { get; private set; }

      public void Complete() => IsCompleted = true;
    }
  }
}
