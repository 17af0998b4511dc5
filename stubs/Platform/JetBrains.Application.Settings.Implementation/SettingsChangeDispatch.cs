// Stand-in for the platform's dispatch of the settings store's changes: changes wait until a grouping event commits
// them; the stand-in's settings store tells each change at once, so none waits here, and a commit runs on the threading
// (on the main thread, or at once where it is the main thread) while the lifetime lasts and until the dispatch to other
// threads is suppressed.
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Threading;
using JetBrains.Util.Threading;

namespace JetBrains.Application.Settings.Implementation
{
  public class SettingsChangeDispatch : ISettingsChangeDispatch
  {
    private readonly SynchronizedLifetime myLifetime;
    private readonly IThreading myThreading;
    private bool myIsThreadDispatchSuppressed;

    public SettingsChangeDispatch(SynchronizedLifetime lifetime, ISettingsLogger settingsLogger, IThreading threading, bool? isAsyncProhibited = null)
    {
      myLifetime = lifetime;
      myThreading = threading;
    }

    public bool IsThreadDispatchSuppressed => myIsThreadDispatchSuppressed;

    public void SuppressThreadDispatch() => myIsThreadDispatchSuppressed = true;

    /// <summary>Asks for the pending changes to be committed by a grouping event, on the main thread.</summary>
    protected virtual void GroupingEventRequestDispatch()
    {
      if (!myIsThreadDispatchSuppressed)
        myThreading.ExecuteOrQueue("SettingsChangeDispatch", CommitPendingChangesCore);
    }

    /// <summary>Tells the followers the changes that wait (none wait in the stand-in).</summary>
    protected void CommitPendingChangesCore()
    {
    }
  }
}
