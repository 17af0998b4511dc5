// Stand-in for the profiler's control kinds: how a profiling run is driven from outside.
namespace JetBrains.Profiler.Configuration.Options
{
  public enum ControlKind
  {
    /// <summary>A remote controller tells the core when to measure and when to save a snapshot.</summary>
    Measure
  }
}
