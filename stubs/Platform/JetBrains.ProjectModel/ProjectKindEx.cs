// Stand-in for the platform's kind of a project, from its properties.
namespace JetBrains.ProjectModel
{
  public static class ProjectKindEx
  {
    public static ProjectKind GetProjectKind(this IProject project) => project.ProjectProperties?.ProjectKind ?? ProjectKind.INVALID;
  }
}
