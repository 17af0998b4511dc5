// Stand-in for the product's search domains of the context a search starts from (the solution, the project or the file
// at hand...), which the host that starts the search hands in: the one it starts with and those the user may choose.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public interface ISearchDomainContext
  {
    NamedSearchDomain GetDefaultDomain(bool includeLibraries);

    NamedSearchDomain[] GetUserSelectableVariants(bool includeLibraries);
  }
}
