// Stand-in for the platform's configuration and platform of a solution that names none.
namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public sealed class MissingSolutionConfigurationAndPlatform : ISolutionConfigurationAndPlatform
  {
    public static readonly MissingSolutionConfigurationAndPlatform Instance = new MissingSolutionConfigurationAndPlatform();

    private MissingSolutionConfigurationAndPlatform()
    {
    }
  }
}
