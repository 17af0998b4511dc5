// Stand-in for the profiler's ways to control a session: Programmatic is by the profiled application through the API.
namespace JetBrains.Profiler.Configuration.Options
{
  public enum ControlKind
  {
    Unknown,
    Programmatic,
    /// <summary>A remote controller tells the core when to measure and when to save a snapshot.</summary>
    Measure
  }
}
