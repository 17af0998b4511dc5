// Stand-in for the task runner framework's settings of the test process's executor, which the host may change for a run.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public sealed class TaskExecutorConfiguration
  {
    public bool ShadowCopy { get; set; } = true;

    /// <summary>The folder the tests' assemblies are run from; null for each assembly's own.</summary>
    public string AssemblyFolder { get; set; }

    public bool SynchronousEvents { get; set; }

    public int NumberOfParallelTests { get; set; }
  }
}
