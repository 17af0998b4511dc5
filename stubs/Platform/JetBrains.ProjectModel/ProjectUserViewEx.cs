// Stand-in for the platform's test whether the user sees a project as one of the solution's projects.
namespace JetBrains.ProjectModel
{
  public static class ProjectUserViewEx
  {
    public static bool IsProjectFromUserView(this IProject project) => ProjectUtil.IsProjectFromUserView(project);
  }
}
