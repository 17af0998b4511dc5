// Stand-in for the profiler's scope of a launch: the filters of the processes to profile.
namespace JetBrains.Profiler.Windows.Argument
{
  public class ScopeArgument
  {
    public ProcessFilterArgument[] ProcessFilters { get; set; }
  }
}
