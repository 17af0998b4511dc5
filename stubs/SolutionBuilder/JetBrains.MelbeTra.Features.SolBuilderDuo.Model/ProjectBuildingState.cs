// Stand-in for the incremental builder's states of a project's build.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public enum ProjectBuildingState
  {
    NotBuilding,
    WaitingForReferences,
    Running,
    Skipped,
    Succeeded_BuildOK,
    Succeeded_BuildWithWarnings,
    Failed,
    Cleaned
  }
}
