// Stand-in for the product's domain that a search looks in (the solution, a project, a file...), which the search
// engine (an engine, not rebuilt) walks.
namespace JetBrains.MelbeTra.Psi.Search
{
  public interface ISearchDomain
  {
  }
}
