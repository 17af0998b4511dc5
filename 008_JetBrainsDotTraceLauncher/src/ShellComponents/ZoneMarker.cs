/*
 * Zone marker stating that these shell components need the internal launcher, performance snapshot
 * management and timeline framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Common.Timeline.Framework.Interface;
using JetBrains.Profiler.InternalLauncher;
using JetBrains.Profiler.ProfilingSessions;

namespace JetBrains.DotTraceLauncher.ShellComponents
{
  [ZoneMarker]
  public class ZoneMarker:
    IRequire<IInternalLauncherZone>,
    IRequire<IPerformanceSnapshotManagementZone>,
    IRequire<ITimelineFrameworkZone>
  {
  }
}
