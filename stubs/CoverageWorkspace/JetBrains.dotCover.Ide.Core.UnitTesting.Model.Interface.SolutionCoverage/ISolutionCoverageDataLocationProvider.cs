// Stand-in for the coverage tool's provider of the folder where the solution's coverage data is kept; the initializer only hands it on.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageDataLocationProvider
  {
  }
}
