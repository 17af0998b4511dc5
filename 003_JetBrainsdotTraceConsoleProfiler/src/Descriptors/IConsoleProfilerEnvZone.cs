using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotTrace.ConsoleProfiler.Descriptors
{
  /// <summary>
  /// The environment zone of the console profiler: the program starts its host in it, and the components of the
  /// namespaces whose zone markers require it are created.
  /// </summary>
  public interface IConsoleProfilerEnvZone : IZone
  {
  }
}
