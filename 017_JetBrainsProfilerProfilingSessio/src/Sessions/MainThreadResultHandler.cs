/*
 * Wraps another results handler so that every callback goes through IThreading.ExecuteOrQueue
 * instead of running directly on the caller's thread. Each forwarding method captures its
 * arguments in a closure and names the work item with the current method's signature text.
 */
using System.Reflection;
using JetBrains.Application.Threading;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Profile;
using JetBrains.ProfilingInstance;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  internal class MainThreadResultHandler : IProfilerResultsHandler
  {
    private readonly IThreading myThreading;
    private readonly IProfilerResultsHandler myHandler;

    public MainThreadResultHandler(IThreading threading, IProfilerResultsHandler handler)
    {
      myThreading = threading;
      myHandler = handler;
    }

    public void OnHostAlert(AlertEventArgs args)
    {
      // When the call is queued, it runs after this method has returned, so exceptions from the
      // inner handler do not reach the caller, and the inner handler sees the argument objects as
      // they are at that later time.
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), () => myHandler.OnHostAlert(args));
    }

    public void OnCoreAlert(AlertEventArgs args, int processId, string executable)
    {
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), () => myHandler.OnCoreAlert(args, processId, executable));
    }

    public void OnCoreConnected(CoreIdentity coreIdentity, ProfileeProcessInfo profileeProcessInfo)
    {
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), () => myHandler.OnCoreConnected(coreIdentity, profileeProcessInfo));
    }

    public void OnLogDone(LogDoneEventArgs args, ProfileeProcessInfo processInfo)
    {
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), () => myHandler.OnLogDone(args, processInfo));
    }

    public void OnSnapshotDone(SnapshotDoneEventArgs args, ProfileeProcessInfo processInfo)
    {
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), ()=> myHandler.OnSnapshotDone(args, processInfo));
    }

    public void OnProfilingFinished(ExitCodeGetter exitCodeGetter)
    {
      myThreading.ExecuteOrQueue(MethodBase.GetCurrentMethod().ToString(), () => myHandler.OnProfilingFinished(exitCodeGetter));
    }
  }
}
