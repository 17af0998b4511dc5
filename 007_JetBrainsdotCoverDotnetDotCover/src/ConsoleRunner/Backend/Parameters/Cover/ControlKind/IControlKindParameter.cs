using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.ProfilingInstance;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.ControlKind
{
  /// <summary>
  /// How a cover run is driven from outside: set in its configuration, then handed the running
  /// instance.
  /// </summary>
  public interface IControlKindParameter
  {
    void Apply(ICoverageConfiguration configuration);

    void RegisterProfilingInstance(IMeasureProfilingInstance instance);
  }
}
