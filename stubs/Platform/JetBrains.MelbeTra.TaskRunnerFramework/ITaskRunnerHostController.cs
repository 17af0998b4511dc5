// Stand-in for the unit test framework's controller of the host of a run's task runner (local, remote, under a profiler).
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public interface ITaskRunnerHostController
  {
    /// <summary>The path a task of the run names, as the task runner's host sees it.</summary>
    string SubstituteRemoteTaskPath(IUnitTestRun run, string path, bool isDirectory);
  }
}
