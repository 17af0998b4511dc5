// Stand-in for the task runner framework's task: one step of a test run (an assembly, a fixture, a test) that the runner's
// host sends to the test process, known by its id; a meaningful task is one that a test's result is reported for.
using System;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  [Serializable]
  public class RemoteTask
  {
    public RemoteTask(string id, bool isMeaningfulTask)
    {
      Id = id;
      IsMeaningfulTask = isMeaningfulTask;
    }

    public string Id { get; }

    public bool IsMeaningfulTask { get; }

    /// <summary>Replaces each path the task holds by what the function gives for it; this task holds none.</summary>
    public virtual void SubstitutePaths(Func<string, string> substitute)
    {
    }
  }
}
