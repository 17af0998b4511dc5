// Stand-in for the engine's host of the advanced search that asks no one (the IDE's interactive host takes its place):
// the scope is the context's default domain, and an advanced search looks for the usages of the elements given there.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced
{
  public class StubAdvancedSearchingHost : IAdvancedSearchingHost
  {
    public virtual ISearchDomain SelectScope(ISearchDomainContext searchDomainContext) =>
      searchDomainContext.GetDefaultDomain(false).SearchDomain;

    /// <summary>What to look for, of which elements and where, for a search of the instances; false when the user
    /// cancelled.</summary>
    public virtual bool SelectSearch(IDataContext dataContext, ICollection<DeclaredElementInstance> instances, ISearchDomainContext searchDomainContext,
      out List<DeclaredElementInstance> elements, out SearchPattern pattern, out ISearchDomain domain)
    {
      elements = instances.ToList();
      pattern = SearchPattern.FIND_USAGES | SearchPattern.FIND_REFERENCES;
      domain = SelectScope(searchDomainContext);
      return true;
    }
  }
}
