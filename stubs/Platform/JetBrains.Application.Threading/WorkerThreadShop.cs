// Stand-in for the platform's maker of worker threads, on which tasks run away from the UI thread.
using System;
using System.Threading;

namespace JetBrains.Application.Threading
{
  [ShellComponent]
  public class WorkerThreadShop
  {
    /// <summary>Runs the action on a worker thread of its own and waits for it to end.</summary>
    public void RunAndWait(string name, Action action)
    {
      Exception failure = null;
      var thread = new Thread(() =>
      {
        try
        {
          action();
        }
        catch (Exception exception)
        {
          failure = exception;
        }
      }) {Name = name, IsBackground = true};
      thread.Start();
      thread.Join();
      if (failure != null)
        throw new AggregateException(failure);
    }
  }
}
