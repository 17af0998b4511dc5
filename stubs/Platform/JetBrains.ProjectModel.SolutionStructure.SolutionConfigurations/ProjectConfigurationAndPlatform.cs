// Stand-in for the platform's configuration and platform of a project.

namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public class ProjectConfigurationAndPlatform
  {
  }
}
