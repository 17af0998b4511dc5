// Stand-in for the platform's scheduler of solution load tasks: tasks wait in order until the solution manager has
// created a solution's instance and runs them; a task that a task enqueues runs after those before it. A barrier on a
// kind of task holds the tasks from the first of that kind on, until it is lifted.
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Application;
using JetBrains.Util.Logging;

namespace JetBrains.ProjectModel.Tasks
{
  [ShellComponent]
  public class SolutionLoadTasksScheduler : ISolutionLoadTasksScheduler
  {
    private readonly Queue<SolutionLoadTask> myTasks = new Queue<SolutionLoadTask>();
    private readonly Dictionary<SolutionLoadTaskKinds, int> myBarriers = new Dictionary<SolutionLoadTaskKinds, int>();
    private bool myRunning;

    public IProperty<SolutionLoadTask> CurrentTask { get; } = new Property<SolutionLoadTask>("CurrentTask");

    public ISolutionLoadTasksBarrierCookie SetTasksBarrier(Type owner, SolutionLoadTaskKinds kind, string reason)
    {
      lock (myTasks)
        myBarriers[kind] = myBarriers.TryGetValue(kind, out var count) ? count + 1 : 1;
      return new BarrierCookie(this, kind);
    }

    public void EnqueueTask(SolutionLoadTask task)
    {
      lock (myTasks)
        myTasks.Enqueue(task);
    }

    /// <summary>Runs the tasks that wait, and those they enqueue, until none is left; a failing task is logged.</summary>
    internal void RunTasks()
    {
      while (true)
      {
        SolutionLoadTask task;
        lock (myTasks)
        {
          myRunning = true;
          if (myTasks.Count == 0 || myBarriers.ContainsKey(myTasks.Peek().Kind))
            return;
          task = myTasks.Dequeue();
        }
        CurrentTask.Value = task;
        Logger.Catch(task.Action);
        CurrentTask.Value = null;
      }
    }

    /// <summary>Lifts one barrier of the kind; the held tasks run on once the scheduler runs.</summary>
    private void LiftBarrier(SolutionLoadTaskKinds kind)
    {
      bool running;
      lock (myTasks)
      {
        if (--myBarriers[kind] == 0)
          myBarriers.Remove(kind);
        running = myRunning;
      }
      if (running)
        RunTasks();
    }

    private sealed class BarrierCookie : ISolutionLoadTasksBarrierCookie
    {
      private readonly SolutionLoadTasksScheduler myScheduler;
      private readonly SolutionLoadTaskKinds myKind;
      private bool myDisposed;

      public BarrierCookie(SolutionLoadTasksScheduler scheduler, SolutionLoadTaskKinds kind)
      {
        myScheduler = scheduler;
        myKind = kind;
      }

      public void Dispose()
      {
        if (myDisposed)
          return;
        myDisposed = true;
        myScheduler.LiftBarrier(myKind);
      }
    }
  }
}
