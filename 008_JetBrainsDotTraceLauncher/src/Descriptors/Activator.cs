/*
 * Activates six zones (shared shell, internal launcher, viewer opening, timeline framework,
 * performance and timeline profiling) for the launcher host.
 */
using JetBrains.Application.Environment;
using JetBrains.Common.Timeline.Framework.Interface;
using JetBrains.Common.Util.Shell;
using JetBrains.Common.Util.Shell.Viewers;
using JetBrains.Profiler.InternalLauncher;
using JetBrains.Profiler.Zones;

namespace JetBrains.DotTraceLauncher.Descriptors
{
  [ZoneActivator]
  public class Activator: 
    IActivate<IDotCommonSharedZone>,
    IActivate<IInternalLauncherZone>,
    IActivate<IViewerOpenerZone>,
    IActivate<ITimelineFrameworkZone>,
    IActivate<IPerformanceProfilerZone>,
    IActivate<ITimelineProfilerZone>
  {
    /// <summary>
    /// Returns true unconditionally, so activation never depends on runtime state.
    /// </summary>
    public bool ActivatorEnabled() => true;
  }
}
