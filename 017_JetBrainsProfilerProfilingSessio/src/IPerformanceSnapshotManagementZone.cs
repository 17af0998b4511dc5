using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Profiler.Zones;

namespace JetBrains.Profiler.ProfilingSessions
{
  /// <summary>
  /// The zone of the profiling sessions and the snapshots they take into the snapshot store; it needs the profiler.
  /// </summary>
  public interface IPerformanceSnapshotManagementZone : IZone, IRequire<IProfilerZone>
  {
  }
}
