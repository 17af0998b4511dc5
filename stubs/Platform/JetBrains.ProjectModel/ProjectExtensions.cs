// Stand-in for the platform's helpers that tell a project's kind.
using JetBrains.ProjectModel.Properties.JavaScriptMetroStyle;

namespace JetBrains.ProjectModel
{
  public static class ProjectExtensions
  {
    /// <summary>True for a Windows Store app written in JavaScript.</summary>
    public static bool IsWinJSProjectKind(this IProject project) => project.ProjectProperties is JavaScriptMetroStyleProjectProperties;
  }
}
