// Stand-in for the platform's target frameworks of a project and the build action of a file under one: the stand-ins'
// projects name no target framework, and a file has one build action under all of them.
using JetBrains.ProjectModel.Properties;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.ProjectModel
{
  public static class ProjectTargetFrameworkEx
  {
    /// <summary>Any one of the project's target frameworks; null for a project that names none.</summary>
    public static TargetFrameworkId GetRandomTargetFrameworkId(this IProject project) => null;

    public static BuildAction GetBuildAction(this IProjectFileProperties properties, TargetFrameworkId targetFrameworkId) => properties.BuildAction;
  }
}
