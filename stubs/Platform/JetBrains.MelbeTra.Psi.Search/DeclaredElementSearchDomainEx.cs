// Stand-in for the product's domain of a declared element's search: the whole of its solution, its libraries too.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Search
{
  public static class DeclaredElementSearchDomainEx
  {
    public static ISearchDomain GetSearchDomain(this IDeclaredElement element) =>
      new SearchDomainFactory().CreateSearchDomain(element.GetSolution(), true);
  }
}
