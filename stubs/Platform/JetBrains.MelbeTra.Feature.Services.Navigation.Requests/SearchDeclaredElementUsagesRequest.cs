// Stand-in for the product's request of a search of a declared element's usages: the search engine looks for the
// references to it in the domain (the engine is not rebuilt: the stand-ins' trees hold no references, so it finds none).
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class SearchDeclaredElementUsagesRequest : SearchRequest
  {
    public SearchDeclaredElementUsagesRequest(IDeclaredElement target, SearchPattern pattern, ISearchDomain domain) : base("Usages of " + target.ShortName)
    {
      Target = target;
      Pattern = pattern;
      Domain = domain;
    }

    public IDeclaredElement Target { get; }

    public SearchPattern Pattern { get; }

    public ISearchDomain Domain { get; }

    /// <summary>The occurrences found, once the search is done.</summary>
    public virtual ICollection<IOccurrence> Search(IProgressIndicator progressIndicator)
    {
      var result = new AsyncSearchResult();
      SearchReferencesAsync(new SearchReferencesContext(Target, Pattern, Domain, progressIndicator), Target.GetPsiServices()?.Finder, result);
      return result.Occurrences;
    }

    public ICollection<IOccurrence> Search() => Search(NullProgressIndicator.Instance);

    /// <summary>Hands the result the references found and completes it.</summary>
    protected virtual void SearchReferencesAsync(SearchReferencesContext context, IFinder finder, AsyncSearchResult result) => result.Callback.Complete();
  }
}
