// Stand-in for the product's search domains of a data context: the solution in it (with or without its libraries), the
// only one offered here.
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class DefaultSearchDomainContext : ISearchDomainContext
  {
    private readonly IDataContext myContext;

    public DefaultSearchDomainContext(IDataContext context)
    {
      myContext = context;
    }

    public NamedSearchDomain GetDefaultDomain(bool includeLibraries)
    {
      var solution = myContext.GetData(ProjectModelDataConstants.SOLUTION);
      return solution == null ? null : new NamedSearchDomain("Solution", new SearchDomainFactory().CreateSearchDomain(solution, includeLibraries));
    }

    public NamedSearchDomain[] GetUserSelectableVariants(bool includeLibraries)
    {
      var domain = GetDefaultDomain(includeLibraries);
      return domain == null ? new NamedSearchDomain[0] : new[] {domain};
    }
  }
}
