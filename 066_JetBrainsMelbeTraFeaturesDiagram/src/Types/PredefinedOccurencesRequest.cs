/*
 * A usages search request that never searches: it is built with a ready collection of occurrences
 * and returns that same collection from both its synchronous and asynchronous paths, so
 * precomputed results can flow through code expecting a search request.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class PredefinedOccurencesRequest : SearchDeclaredElementUsagesRequest
  {
    private readonly ICollection<IOccurence> myResults;

    public PredefinedOccurencesRequest(ICollection<IOccurence> results, IDeclaredElement target, ISearchDomain domain)
      : base(target, SearchPattern.FIND_USAGES | SearchPattern.FIND_RELATED_ELEMENTS, domain)
    {
      myResults = results;
    }

    public override ICollection<IOccurence> Search(IProgressIndicator progressIndicator)
    {
      return myResults;
    }

    protected override void SearchReferencesAsync(SearchReferencesContext context, IFinder finder, AsyncSearchResult result)
    {
      result.Add((IEnumerable<IOccurence>)myResults);
      // Completing right after the single add marks the whole precomputed set as delivered in one
      // batch.
      result.Callback.Complete();
    }
  }
}
