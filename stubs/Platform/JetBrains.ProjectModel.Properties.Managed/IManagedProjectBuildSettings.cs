// Stand-in for the platform's build settings of a managed project.
namespace JetBrains.ProjectModel.Properties.Managed
{
  public interface IManagedProjectBuildSettings : IBuildSettings
  {
  }
}
