// Stand-in for the platform's configurations of a project.

namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectConfigurations
  {
  }
}
