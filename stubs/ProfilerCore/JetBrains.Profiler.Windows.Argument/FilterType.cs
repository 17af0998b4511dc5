// Stand-in for the profiler's kinds of filter: one that includes, one that excludes.
namespace JetBrains.Profiler.Windows.Argument
{
  public enum FilterType
  {
    Include,
    Exclude
  }
}
