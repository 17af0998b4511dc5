// Stand-in for the product's set of the solution-wide analysis' results: which files wait to be analysed again.
using JetBrains.MelbeTra.Psi.Pointers;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface IIssueSet
  {
    bool IsFileToBeReanalyzed(SourceFilePtr file);
  }
}
