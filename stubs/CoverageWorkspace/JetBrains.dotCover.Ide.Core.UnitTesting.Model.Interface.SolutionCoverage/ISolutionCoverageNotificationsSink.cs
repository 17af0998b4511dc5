// Stand-in for the coverage tool's notifications of the solution's coverage (continuous testing's).
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageNotificationsSink : INotificationsSink
  {
  }
}
