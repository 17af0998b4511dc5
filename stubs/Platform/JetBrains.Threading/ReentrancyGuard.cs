// Stand-in for the platform's reentrancy guard: actions that change the model run one at a time, never inside one
// another; an action asked for while another runs on the thread is queued and runs when that one has finished.
using System;
using System.Collections.Generic;
using System.Threading;

namespace JetBrains.Threading
{
  public class ReentrancyGuard
  {
    private readonly ThreadLocal<bool> myExecuting = new ThreadLocal<bool>();
    private readonly ThreadLocal<Queue<Action>> myQueue = new ThreadLocal<Queue<Action>>(() => new Queue<Action>());

    /// <summary>Runs the action now, or after the guarded action that runs on this thread. The name is for reading only.</summary>
    public void ExecuteOrQueue(string name, Action action)
    {
      if (myExecuting.Value)
      {
        myQueue.Value.Enqueue(action);
        return;
      }
      myExecuting.Value = true;
      try
      {
        action();
        while (myQueue.Value.Count > 0)
          myQueue.Value.Dequeue()();
      }
      finally
      {
        myQueue.Value.Clear();
        myExecuting.Value = false;
      }
    }

    /// <summary>Runs the action under the guard now and tells true; false, without running it, while another action runs
    /// under the guard on this thread. The name is for reading only.</summary>
    /// <summary>As ExecuteOrQueue; the priority is the queue's, which the stand-in keeps in order.</summary>
    public void ExecuteOrQueue(string name, Action action, JetBrains.Util.Threading.Tasks.TaskPriority priority) => ExecuteOrQueue(name, action);

    /// <summary>Runs the action after the guarded action that runs on the thread; at once when none runs.</summary>
    public void Queue(string name, Action action) => ExecuteOrQueue(name, action);

    /// <summary>Runs the action, inside which guarded actions run at once rather than after the guarded action that runs
    /// on the thread; those queued before stay queued.</summary>
    public void AllowNestedExecution(string name, Action action)
    {
      var executing = myExecuting.Value;
      var queue = myQueue.Value;
      myExecuting.Value = false;
      myQueue.Value = new Queue<Action>();
      try
      {
        action();
      }
      finally
      {
        myExecuting.Value = executing;
        myQueue.Value = queue;
      }
    }

    /// <summary>Whether a guarded action runs on the thread.</summary>
    public bool IsExecuting => myExecuting.Value;

    /// <summary>The guard of the application.</summary>
    public static ReentrancyGuard Current { get; } = new ReentrancyGuard();

    public bool TryExecute(string name, Action action)
    {
      if (myExecuting.Value)
        return false;
      ExecuteOrQueue(name, action);
      return true;
    }

    /// <summary>Throws unless a guarded action runs on this thread.</summary>
    public void AssertGuarded()
    {
      if (!myExecuting.Value)
        throw new InvalidOperationException("This must run under the reentrancy guard.");
    }
      /// <summary>Runs the action under the guard now; asking for it while another action runs under the guard on this
    /// thread is a reentrancy error.</summary>
    /// <summary>Runs the function under the guard now, as Execute does, and gives its result; the number names the
    /// message of a reentrancy error.</summary>
    public T Execute<T>(string name, int messageNumber, Func<ReentrancyGuard, T> function)
    {
      var result = default(T);
      Execute(name, () => result = function(this));
      return result;
    }

    /// <summary>Runs the function of the argument (an object: a number is a message's, above) under the guard now, as
    /// Execute does, and gives its result.</summary>
    public TResult Execute<TArg, TResult>(string name, TArg argument, Func<TArg, TResult> function) where TArg : class
    {
      var result = default(TResult);
      Execute(name, () => result = function(argument));
      return result;
    }

    public void Execute(string name, Action action)
    {
      if (myExecuting.Value)
        throw new InvalidOperationException($"Reentrancy: {name} asked to run under the guard while another action runs under it.");
      ExecuteOrQueue(name, action);
    }
}
}
