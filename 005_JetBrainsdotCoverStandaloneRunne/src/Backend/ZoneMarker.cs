/*
 * Marks the backend zone and declares that it requires the interactive UI, history profiler and
 * standalone UI environment zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Interactive.Presentation;
using JetBrains.Profiler.History.Zones;

namespace JetBrains.dotCover.StandaloneRunner.Backend
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverInteractiveUIZone>, IRequire<IHistoryProfilerZone>, IRequire<IStandaloneUIEnvZone>
  {
  }
}
