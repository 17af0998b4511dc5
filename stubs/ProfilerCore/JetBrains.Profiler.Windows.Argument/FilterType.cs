// Stand-in for the profiler's kinds of process filter.
namespace JetBrains.Profiler.Windows.Argument
{
  public enum FilterType
  {
    Include
  }
}
