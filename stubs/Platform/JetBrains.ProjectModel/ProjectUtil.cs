// Stand-in for the platform's helpers of projects.
namespace JetBrains.ProjectModel
{
  public static class ProjectUtil
  {
    /// <summary>Whether the user sees the project as one of the solution's projects: any project but a solution
    /// folder, which only groups them.</summary>
    public static bool IsProjectFromUserView(IProject project) => project.ProjectProperties.ProjectKind != ProjectKind.SOLUTION_FOLDER;

    /// <summary>The chain of the folder and the folders above it, the outermost first, each by its envoy.</summary>
    public static JetBrains.Application.UI.TreeModels.CascadeGroup CreateCascade(IProjectFolder folder)
    {
      var chain = new System.Collections.Generic.List<object>();
      for (var current = folder; current != null; current = current.ParentFolder)
        chain.Insert(0, new ProjectModelElementEnvoy(current));
      return new JetBrains.Application.UI.TreeModels.CascadeGroup(chain);
    }
  }
}
