/*
 * Activates the profiler zones and the shared common zone that the Product namespace marker
 * requires. Their parts are then loaded in this application.
 */
using JetBrains.Application.Environment;
using JetBrains.dotTrace.Configuration2Xml.BuildScript;
using JetBrains.dotTrace.Configuration2Xml.Templates;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  [ZoneActivator]
  public class Activator : IActivate<Profiler.Zones.IWpfUIProfilerZone>,
                           IActivate<Profiler.Zones.IPerformanceProfilerZone>,
                           IActivate<Profiler.Zones.ITimelineProfilerZone>,
                           IActivate<Profiler.Zones.IRemoteProfilerZone>,
                           IActivate<Common.Util.Shell.IDotCommonSharedZone>
  {
    /// <summary>
    /// Returning true makes the activation unconditional.
    /// </summary>
    public bool ActivatorEnabled()
    {
      return true;
    }
  }
}
