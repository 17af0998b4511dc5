// Stand-in for the coverage tool's facade of the profiling configurator; the host providers only hand it on.
namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IConfiguratorFacade
  {
  }
}
