// Stand-in for the platform's test of a project that the solution builder builds, on the project itself.
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.ProjectModel
{
  public static class SolutionBuilderProjectEx
  {
    public static bool IsProjectForBuilding(this IProject project) => SolutionBuilderProjectUtil.IsProjectForBuilding(project);
  }
}
