// Stand-in for the platform's state of a build request: a failed build is finished too.
using System;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [Flags]
  public enum BuildRunState
  {
    NotRunning = 0,
    Running = 1,
    Started = Running,
    Finished = 2,
    Failed = Finished | 4,
    /// <summary>The name that continuous testing's indicator gives to NotRunning.</summary>
    Idle = NotRunning,
    /// <summary>The name that continuous testing's indicator gives to Finished.</summary>
    Completed = Finished,
    /// <summary>Finished (the flag of every finished build, a failed one too).</summary>
    FinishedSuccessfully = Finished,
    /// <summary>Handed to the runner, not running yet.</summary>
    Submitted = 8,
    /// <summary>Stopped before it ended.</summary>
    Cancelled = Finished | 16
  }
}
