// Stand-in for the incremental builder's helpers of a project's build state: the states a build ends in.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public static class ProjectBuildingStateEx
  {
    public static bool IsFinishedState(this ProjectBuildingState state) =>
      state == ProjectBuildingState.Skipped || state == ProjectBuildingState.Succeeded_BuildOK ||
      state == ProjectBuildingState.Succeeded_BuildWithWarnings || state == ProjectBuildingState.Failed;
  }
}
