// Stand-in for the coverage tool's default options of its host controller for finding faults: no intermediate data kept.
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.HostProvider
{
  [SolutionComponent]
  public class DefaultCoverageHostControllerDebugModeOptions : ICoverageHostControllerDebugModeOptions
  {
    public bool KeepIntermediateData => false;
  }
}
