// Stand-in for the profilers' base of the test runner's client controllers: it follows the tasks that the runner starts
// and finishes as a hierarchy, and hands the run's and each task's start and end to the controller.
using System;
using JetBrains.Common.UnitTesting.ClientController.Tasks;
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.Common.UnitTesting.ClientController
{
  [Serializable]
  public abstract class TaskRunnerClientControllerBase : ITaskRunnerClientController
  {
    private Hierarchy myHierarchy = new Hierarchy(null, null);

    protected TaskRunnerClientControllerBase(IRemoteTaskServer remoteTaskServer)
    {
      RemoteTaskServer = remoteTaskServer;
    }

    protected IRemoteTaskServer RemoteTaskServer { get; }

    public abstract void HandleRunStarted();
    public abstract void HandleTaskStarted(ITaskHierarchy taskHierarchy);
    public abstract void HandleTaskFinished(ITaskHierarchy taskHierarchy);
    public abstract void HandleMeaningfulTaskGroupStarted();
    public abstract void HandleMeaningfulTaskGroupFinished();
    public abstract void HandleRunFinished();

    public void BeforeRunStarted() => HandleRunStarted();

    public void AfterRunFinished() => HandleRunFinished();

    public void BeforeTaskStarted(RemoteTask remoteTask)
    {
      myHierarchy = new Hierarchy(remoteTask, myHierarchy);
      HandleTaskStarted(myHierarchy);
    }

    public void AfterTaskFinished(RemoteTask remoteTask, ref string message, ref TaskResult taskResult)
    {
      HandleTaskFinished(myHierarchy);
      myHierarchy = myHierarchy.Parent ?? myHierarchy;
    }

    public void Dispose()
    {
    }

    [Serializable]
    private sealed class Hierarchy : ITaskHierarchy, ITask
    {
      private readonly RemoteTask myTask;

      public Hierarchy(RemoteTask task, Hierarchy parent)
      {
        myTask = task;
        Parent = parent;
      }

      public Hierarchy Parent { get; }

      public string TaskId => myTask.Id;

      public ITask CurrentTask => myTask == null ? null : this;

      public ITaskHierarchy GetParentHierarchy() => Parent ?? this;

      public ITask TryGetCurrentMeaningfulTask()
      {
        for (var hierarchy = this; hierarchy?.myTask != null; hierarchy = hierarchy.Parent)
          if (hierarchy.myTask.IsMeaningfulTask)
            return hierarchy;
        return null;
      }
    }
  }
}
