/*
 * Declares that components in this namespace require the console profiler environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotTrace.ConsoleProfiler.Descriptors
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IConsoleProfilerEnvZone>
  {
  }
}
