// Stand-in for the coverage tool's factory of coverage configurations.
namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IConfigurationFactory
  {
    ICoverageConfiguration CreateConfiguration(ConfigurationContext context);
  }
}
