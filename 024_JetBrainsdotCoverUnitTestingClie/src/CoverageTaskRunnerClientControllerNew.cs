/*
 * Attributes profiler data from a test run to whichever task is running: collection restarts under
 * "Auxiliary" at run start, under each task's id as it starts, and back under its parent's
 * meaningful task when it ends. The data is saved once the run finishes.
 */
using System;
using JetBrains.Common.UnitTesting.ClientController;
using JetBrains.Common.UnitTesting.ClientController.Tasks;
using JetBrains.Profiler.Api;
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.dotCover.UnitTesting.ClientController.New
{
  [Serializable]
  public class CoverageTaskRunnerClientControllerNew : TaskRunnerClientControllerBase
  {
    public CoverageTaskRunnerClientControllerNew(IRemoteTaskServer remoteTaskServer) : base(remoteTaskServer) { }

    public override void HandleRunStarted() => MeasureProfiler.StartCollectingData("Auxiliary");

    public override void HandleTaskStarted(ITaskHierarchy taskHierarchy) => MeasureProfiler.StartCollectingData(taskHierarchy.CurrentTask.TaskId);

    /// <summary>
    /// With no meaningful parent task, for example after a top-level task, collection falls back to
    /// "Auxiliary".
    /// </summary>
    public override void HandleTaskFinished(ITaskHierarchy taskHierarchy) => MeasureProfiler.StartCollectingData(taskHierarchy.GetParentHierarchy().TryGetCurrentMeaningfulTask()?.TaskId ?? "Auxiliary");

    public override void HandleMeaningfulTaskGroupStarted()
    {
    }

    public override void HandleMeaningfulTaskGroupFinished()
    {
    }

    public override void HandleRunFinished() => MeasureProfiler.SaveData();
  }
}
