// Stand-in for the protocol framework's task: the result of a call, set once, as a value or as a fault.
using System;
using System.Threading;

namespace JetBrains.Platform.RdFramework.Tasks
{
  public class RdTask<T>
  {
    private readonly ManualResetEventSlim myDone = new ManualResetEventSlim();
    private Action<RdTask<T>> myOnDone;

    public T Value { get; private set; }

    /// <summary>The fault's text; null for a task that ended with a value.</summary>
    public string Fault { get; private set; }

    public bool IsDone => myDone.IsSet;

    public void Set(T value) => Finish(value, null);

    public void SetFault(string fault) => Finish(default(T), fault);

    /// <summary>The value once the task ends; throws for a fault, or when the time runs out first.</summary>
    public T Wait(TimeSpan timeout)
    {
      if (!myDone.Wait(timeout))
        throw new TimeoutException("No result in " + timeout);
      if (Fault != null)
        throw new InvalidOperationException(Fault);
      return Value;
    }

    /// <summary>Runs the action when the task ends, or at once when it has ended.</summary>
    internal void OnDone(Action<RdTask<T>> action)
    {
      lock (myDone)
        if (!myDone.IsSet)
        {
          myOnDone += action;
          return;
        }
      action(this);
    }

    private void Finish(T value, string fault)
    {
      Action<RdTask<T>> onDone;
      lock (myDone)
      {
        if (myDone.IsSet)
          throw new InvalidOperationException("The task has a result already");
        Value = value;
        Fault = fault;
        myDone.Set();
        onDone = myOnDone;
      }
      onDone?.Invoke(this);
    }
  }
}
