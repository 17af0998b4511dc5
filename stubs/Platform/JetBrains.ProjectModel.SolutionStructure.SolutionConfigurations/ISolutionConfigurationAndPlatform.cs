// Stand-in for the platform's configuration and platform of a solution.

namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public interface ISolutionConfigurationAndPlatform
  {
  }
}
