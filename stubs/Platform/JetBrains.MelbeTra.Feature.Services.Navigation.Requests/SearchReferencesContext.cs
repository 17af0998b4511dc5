// Stand-in for the product's context of a search of references: the element looked for, the kinds of occurrences, the
// domain and the progress.
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class SearchReferencesContext
  {
    public SearchReferencesContext(IDeclaredElement target, SearchPattern pattern, ISearchDomain domain, IProgressIndicator progress)
    {
      Target = target;
      Pattern = pattern;
      Domain = domain;
      Progress = progress;
    }

    public IDeclaredElement Target { get; }

    public SearchPattern Pattern { get; }

    public ISearchDomain Domain { get; }

    public IProgressIndicator Progress { get; }
  }
}
