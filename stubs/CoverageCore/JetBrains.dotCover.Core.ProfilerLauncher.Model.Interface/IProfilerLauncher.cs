// Stand-in for the coverage tool's launcher of processes under the coverage core: what the run brings goes to the
// handler, and the viewer is told before it starts.
using JetBrains.Profiler;
using JetBrains.ProfilingInstance;

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IProfilerLauncher
  {
    void StartProfiling(ICoverageConfiguration configuration, IProfilerResultsHandler handler, ICustomProfilingViewer viewer, IHostUI ui);
  }
}
