// Stand-in for the platform's interruptable activity that reads the model made of two functions: the work, run under the
// read lock (on a thread of its own when started, or at once when run in step), then the completion on the main thread.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public sealed class InterruptableReadActivityThe : InterruptableReadActivity
  {
    private readonly IShellLocks myLocks;

    public InterruptableReadActivityThe(Lifetime lifetime, IShellLocks locks) : this(lifetime, locks, () => false)
    {
    }

    /// <summary>The work stops once the condition holds, as when the lifetime ends.</summary>
    public InterruptableReadActivityThe(Lifetime lifetime, IShellLocks locks, Func<bool> interruptCondition) : base(lifetime, locks, interruptCondition)
    {
      myLocks = locks;
    }

    public Action FuncRun { get; set; }

    public Action FuncCompleted { get; set; }

    /// <summary>Runs on the main thread when the work was interrupted.</summary>
    public Action FuncCancelled { get; set; }

    /// <summary>The name of the work's thread.</summary>
    public string Name { get; set; }

    protected override string ThreadName => Name ?? "InterruptableReadActivity";

    protected override void Start()
    {
    }

    protected override void Work() => FuncRun?.Invoke();

    protected override void Finish() => FuncCompleted?.Invoke();

    protected override void OnInterrupt() => FuncCancelled?.Invoke();

    /// <summary>Runs the work under the read lock and then the completion, in step.</summary>
    public void DoSynch()
    {
      using (myLocks.UsingReadLock())
        Work();
      Finish();
    }
  }
}
