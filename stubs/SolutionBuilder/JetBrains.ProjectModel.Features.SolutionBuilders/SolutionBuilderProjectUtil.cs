// Stand-in for the platform's helpers of the projects a solution builder builds: those with a project file.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public static class SolutionBuilderProjectUtil
  {
    public static bool IsProjectForBuilding(IProject project) => project != null && project.ProjectFile != null;
  }
}
