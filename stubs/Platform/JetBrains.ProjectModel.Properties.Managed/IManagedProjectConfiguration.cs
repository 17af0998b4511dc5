// Stand-in for the platform's configuration (Debug, Release, ...) of a managed project.
namespace JetBrains.ProjectModel.Properties.Managed
{
  public interface IManagedProjectConfiguration
  {
  }
}
