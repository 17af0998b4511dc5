// Stand-in for the solution builder's settings manager: whether the incremental builder builds.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  public interface IMelbeTraBuildSettingsManager
  {
    IProperty<bool> MelbeTraBuildIsUsed { get; }
  }
}
