// Stand-in for the platform's barrier on the tasks of the kind after a given one.
using System;

namespace JetBrains.ProjectModel.Tasks
{
  public static class SolutionLoadTasksSchedulerEx
  {
    /// <summary>Holds the tasks of the kind that follows the one given until the cookie is disposed; the owner and the reason
    /// are for reading only.</summary>
    public static ISolutionLoadTasksBarrierCookie SetTasksBarrierOnNextKind(this ISolutionLoadTasksScheduler scheduler, Type owner,
      SolutionLoadTaskKinds kind, string reason) =>
      scheduler.SetTasksBarrier(owner, kind + 1, reason);
  }
}
