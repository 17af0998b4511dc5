// Stand-in for the profiler's process filter: a process name mask (* and ? as wildcards) that includes processes.
namespace JetBrains.Profiler.Windows.Argument
{
  public class ProcessFilterArgument
  {
    public string ProcessNameFilter { get; set; }

    public FilterType Type { get; set; }
  }
}
