// Stand-in for the product's consumer of a search's results that makes occurrences of them, under its filters (none
// here: a consumer made without them keeps what it builds).
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public abstract class SearchResultsConsumer : IFindResultConsumer<IOccurrence>
  {
    protected SearchResultsConsumer(ProviderBasedOccurrenceFilter filter, IOccurrenceFilters filters)
    {
    }

    /// <summary>The occurrence of the result; null for a result it drops.</summary>
    public abstract IOccurrence Build(FindResult result);
  }
}
