/*
 * Marks this namespace's components as requiring the console profiler environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotTrace.ConsoleProfiler.Descriptors;
namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IConsoleProfilerEnvZone>
  {
  }
}
