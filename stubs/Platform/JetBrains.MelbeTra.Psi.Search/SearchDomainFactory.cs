// Stand-in for the product's factory of the domains that searches look in: the whole of a solution, or one file.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Search
{
  public class SearchDomainFactory
  {
    /// <summary>The flag (whether libraries are in) is for reading only.</summary>
    public ISearchDomain CreateSearchDomain(ISolution solution, bool includeLibraries) => new SolutionDomain(solution);

    /// <summary>The domain of one file, in its solution.</summary>
    public ISearchDomain CreateSearchDomain(IPsiSourceFile sourceFile) => new SourceFileDomain(sourceFile);

    internal sealed class SolutionDomain : ISearchDomain
    {
      public SolutionDomain(ISolution solution) => Solution = solution;

      public ISolution Solution { get; }
    }

    internal sealed class SourceFileDomain : ISearchDomain
    {
      public SourceFileDomain(IPsiSourceFile sourceFile) => SourceFile = sourceFile;

      public IPsiSourceFile SourceFile { get; }
    }
  }
}
