// Stand-in for the coverage tool's factory of profiling configurations; the host providers only hand it on.
namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IConfigurationFactory
  {
  }
}
