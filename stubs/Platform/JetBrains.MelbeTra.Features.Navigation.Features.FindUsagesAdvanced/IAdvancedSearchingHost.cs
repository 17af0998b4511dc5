// Stand-in for the advanced search's host (the IDE asks the user for a scope in its dialog): the domain chosen among
// those of the context, or null when cancelled.
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced
{
  public interface IAdvancedSearchingHost
  {
    ISearchDomain SelectScope(ISearchDomainContext searchDomainContext);
  }
}
