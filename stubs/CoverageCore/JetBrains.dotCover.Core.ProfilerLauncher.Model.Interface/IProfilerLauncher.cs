// Stand-in for the coverage tool's launcher of processes under the profiler; the host providers only hand it on.
namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IProfilerLauncher
  {
  }
}
