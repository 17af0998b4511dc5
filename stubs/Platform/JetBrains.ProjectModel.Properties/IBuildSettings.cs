// Stand-in for the platform's build settings of a project, those that all its configurations share.
namespace JetBrains.ProjectModel.Properties
{
  public interface IBuildSettings
  {
  }
}
