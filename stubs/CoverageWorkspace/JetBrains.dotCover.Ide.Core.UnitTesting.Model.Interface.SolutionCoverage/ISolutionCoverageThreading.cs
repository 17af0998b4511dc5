// Stand-in for the coverage tool's threading of the solution's coverage work; the synchronizer only hands it on.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageThreading
  {
  }
}
