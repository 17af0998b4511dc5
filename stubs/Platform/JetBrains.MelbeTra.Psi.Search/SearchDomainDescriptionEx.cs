// Stand-in for the product's description of a search domain for the user: a solution's domain is the solution.
namespace JetBrains.MelbeTra.Psi.Search
{
  public static class SearchDomainDescriptionEx
  {
    public static string GetPresentableDescription(this ISearchDomain domain) =>
      domain is SearchDomainFactory.SolutionDomain ? "the solution" : domain?.ToString();
  }
}
