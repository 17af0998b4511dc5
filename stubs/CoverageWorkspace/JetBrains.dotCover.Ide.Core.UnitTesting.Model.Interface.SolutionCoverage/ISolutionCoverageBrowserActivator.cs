// Stand-in for the coverage tool's request to show the window of the solution's coverage.
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageBrowserActivator
  {
    /// <summary>Fires when the window is to be shown.</summary>
    ISimpleSignal ActivationRequested { get; }
  }
}
