// Stand-in for the platform's configurations of a project, one for each target framework.

namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectConfigurations
  {
    /// <summary>The configuration of the target framework; null when there is none.</summary>
    object TryGetConfiguration(JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId targetFrameworkId);
  }
}
