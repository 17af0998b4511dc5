// Stand-in for the platform's scheduler of the tasks that load a solution.
using System;
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Tasks
{
  public interface ISolutionLoadTasksScheduler
  {
    void EnqueueTask(SolutionLoadTask task);

    /// <summary>The task that runs now; null between tasks.</summary>
    IProperty<SolutionLoadTask> CurrentTask { get; }

    /// <summary>Holds the tasks of the kind (and those queued after them) until the cookie is disposed. The owner and
    /// the reason are for reading only.</summary>
    ISolutionLoadTasksBarrierCookie SetTasksBarrier(Type owner, SolutionLoadTaskKinds kind, string reason);
  }
}
