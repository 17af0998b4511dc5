// Stand-in for the protocol framework's dispatcher: runs the actions queued one after another, in the order queued,
// off the caller's thread.
using System;
using System.Threading.Tasks;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdDispatcher
  {
    private readonly object myLock = new object();
    private Task myLast = Task.CompletedTask;

    public void Queue(Action action)
    {
      lock (myLock)
        myLast = myLast.ContinueWith(_ => action(), TaskScheduler.Default);
    }
  }
}
