// Stand-in for the platform's helpers of a build session's target: whether it builds (a build or a rebuild, not a clean).
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public static class BuildSessionTargetEx
  {
    public static bool IsBuilding(this IBuildSessionTarget target) =>
      target == BuildSessionTarget.Build || target == BuildSessionTarget.Rebuild;
  }
}
