// Stand-in for the platform's helpers that tell a project's kind and its output folder.
using System.Linq;
using JetBrains.ProjectModel.Properties.JavaScriptMetroStyle;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.ProjectModel
{
  public static class ProjectExtensions
  {
    /// <summary>True for a Windows Store app written in JavaScript.</summary>
    public static bool IsWinJSProjectKind(this IProject project) => project.ProjectProperties is JavaScriptMetroStyleProjectProperties;

    /// <summary>The output folder of the active configuration, below the project's folder; empty without one.</summary>
    public static FileSystemPath GetOutputDirectory(this IProject project, TargetFrameworkId targetFrameworkId)
    {
      var relative = project.ProjectProperties?.GetActiveConfigurations<ManagedProjectConfigurationBase>().FirstOrDefault()?.RelativeOutputDirectory;
      return string.IsNullOrEmpty(relative) ? FileSystemPath.Empty : project.ProjectFileLocation.Directory.Combine(relative);
    }
  }
}
