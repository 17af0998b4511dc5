/*
 * Puts this storage namespace in a zone that requires the profiler zone.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Profiler.Zones;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProfilerZone>
  {
  }
}
