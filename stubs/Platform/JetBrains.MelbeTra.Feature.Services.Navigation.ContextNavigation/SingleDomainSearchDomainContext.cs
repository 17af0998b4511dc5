// Stand-in for the product's search domains of a context of one domain: that domain, under the name given, is the only
// one offered.
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class SingleDomainSearchDomainContext : ISearchDomainContext
  {
    private readonly NamedSearchDomain myDomain;

    public SingleDomainSearchDomainContext(string name, ISearchDomain domain, ISolution solution)
    {
      myDomain = new NamedSearchDomain(name, domain);
    }

    public NamedSearchDomain GetDefaultDomain(bool includeLibraries) => myDomain;

    public NamedSearchDomain[] GetUserSelectableVariants(bool includeLibraries) => new[] {myDomain};
  }
}
