// Stand-in for the structural search engine's request of a search (the engine is not rebuilt): the pattern, the domain
// it searches and its solution.
using JetBrains.DocumentManagers;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding
{
  public class StructuralSearchRequest
  {
    public StructuralSearchRequest(ISolution solution, DocumentManager documentManager, SearchDomainFactory searchDomainFactory,
      ISearchDomain searchDomain, IStructuralSearchPattern pattern)
    {
      Solution = solution;
      SearchDomain = searchDomain;
      Pattern = pattern;
    }

    public ISolution Solution { get; }

    public ISearchDomain SearchDomain { get; }

    public IStructuralSearchPattern Pattern { get; }
  }
}
