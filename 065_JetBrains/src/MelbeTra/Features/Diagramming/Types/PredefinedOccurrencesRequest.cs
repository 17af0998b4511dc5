/*
 * Turns a ready-made collection of occurrences into a usages search request for a target element.
 * The synchronous Search returns the stored collection as is, without searching. The asynchronous
 * path adds the same collection to the result and completes the callback at once.
 */
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    internal class PredefinedOccurrencesRequest : SearchDeclaredElementUsagesRequest
    {
        private readonly ICollection<IOccurrence> myResults;

        public PredefinedOccurrencesRequest(ICollection<IOccurrence> results, IDeclaredElement target, ISearchDomain domain)
            : base(target, SearchPattern.FIND_USAGES | SearchPattern.FIND_RELATED_ELEMENTS, domain)
        {
            myResults = results;
        }

        public override ICollection<IOccurrence> Search(IProgressIndicator progressIndicator)
        {
            return myResults;
        }

        protected override void SearchReferencesAsync(SearchReferencesContext context, IFinder finder, AsyncSearchResult result)
        {
            result.Add(myResults);
            result.Callback.Complete();
        }
    }
}
