using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Profiler.ProfilingSessions;

namespace JetBrains.DotTraceLauncher.Descriptors
{
  /// <summary>
  /// The environment zone of the launcher: the program starts its host in it. The launcher's components need the
  /// profiling sessions and their snapshot management.
  /// </summary>
  public interface IDotTraceLauncherEnvironmentZone : IZone, IRequire<IPerformanceSnapshotManagementZone>
  {
  }
}
