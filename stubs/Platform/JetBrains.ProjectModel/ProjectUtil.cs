// Stand-in for the platform's helpers of projects.
namespace JetBrains.ProjectModel
{
  public static class ProjectUtil
  {
    /// <summary>Whether the user sees the project as one of the solution's projects: any project but a solution
    /// folder, which only groups them.</summary>
    public static bool IsProjectFromUserView(IProject project) => project.ProjectProperties.ProjectKind != ProjectKind.SOLUTION_FOLDER;
  }
}
