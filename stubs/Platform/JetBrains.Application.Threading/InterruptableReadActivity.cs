// Stand-in for the platform's interruptable activity that reads the model: Start runs at once; the work runs on a thread
// of its own under the read lock, and stops (InterruptableActivityCookie.CheckAndThrow throws) once the condition to
// interrupt holds or the lifetime has ended; then OnInterrupt, else Finish, runs on the main thread.
using System;
using System.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public abstract class InterruptableReadActivity
  {
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myLocks;
    private readonly Func<bool> myInterruptCondition;

    protected InterruptableReadActivity(Lifetime lifetime, IShellLocks locks, Func<bool> interruptCondition)
    {
      myLifetime = lifetime;
      myLocks = locks;
      myInterruptCondition = interruptCondition;
    }

    protected abstract string ThreadName { get; }

    protected abstract void Start();

    protected abstract void Work();

    protected abstract void Finish();

    protected abstract void OnInterrupt();

    public void DoStart()
    {
      Start();
      new Thread(() =>
      {
        var interrupted = false;
        using (InterruptableActivityCookie.Create(() => !myLifetime.IsAlive || myInterruptCondition()))
          try
          {
            using (myLocks.UsingReadLock())
              Work();
          }
          catch (OperationCanceledException)
          {
            interrupted = true;
          }
        myLocks.ExecuteOrQueue(myLifetime, ThreadName, interrupted ? (Action) OnInterrupt : Finish);
      }) {Name = ThreadName, IsBackground = true}.Start();
    }
  }
}
