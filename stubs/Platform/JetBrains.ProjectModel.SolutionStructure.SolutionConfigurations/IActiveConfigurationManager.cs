// Stand-in for the platform's manager of a solution's active configuration and platform, which the host (the IDE) sets.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public interface IActiveConfigurationManager
  {
    /// <summary>The missing configuration while the host names none.</summary>
    IProperty<ISolutionConfigurationAndPlatform> ActiveConfigurationAndPlatform { get; }
  }
}
