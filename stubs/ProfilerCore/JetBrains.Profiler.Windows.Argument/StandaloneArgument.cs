// Stand-in for the profiler's target of a launch: the program, its arguments and folder, and which child processes count.
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.Windows.Argument
{
  public class StandaloneArgument : IArgument
  {
    public string FileName { get; set; }

    public string Arguments { get; set; }

    public string WorkingDirectory { get; set; }

    public ScopeArgument Scope { get; set; }

    public bool ProfileChildProcesses { get; set; }

    /// <summary>Whether the program is started without a console window of its own.</summary>
    public bool CreateNoWindow { get; set; }
  }
}
