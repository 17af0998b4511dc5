/*
 * Hosts the server's dispatcher loop and controls its shutdown. The constructor builds a root
 * lifetime, a main-thread invocator and a public child lifetime, and creates the abort event for
 * the instance name. Run registers a wait on that event, signals the process-up event and pumps
 * the dispatcher until the app is closed, then terminates the root lifetime and returns the exit
 * code. Close and an external abort both go through DoClose, which acts once and queues the real
 * shutdown onto the main thread.
 */
using System;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Common.Util;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.ExternalProcess;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server
{
  public class App
  {
    private static readonly ILogger ourLogger = Logger.GetLogger<App>();

    [NotNull] private readonly LifetimeDefinition myLtd = Lifetime.Eternal.CreateSubLifetimeDefinition("dotMemory Unit");
    [NotNull] private readonly LifetimeDefinition myPublicLtd;
    [NotNull] private readonly string myInstanceName;
    [NotNull] private readonly EventWaitHandle myCreateAbortUpEvent;

    /// <summary>
    /// The first DoClose sets this to 1 through Interlocked.Exchange; any later call sees 1 and
    /// returns.
    /// </summary>
    private int myClosingRequested;
    /// <summary>
    /// Starts as Failure, so Run reports failure unless a close supplies another code; written
    /// inside the queued close action and read by Run after the loop.
    /// </summary>
    private volatile int myExitCode = DotMemoryUnitServiceConstants.ExitCode.Failure;
    private volatile bool myClosed;

    public App([NotNull] string instanceName)
    {
      if (instanceName == null)
        throw new ArgumentNullException(nameof(instanceName));

      MainThread = new Invocator(myLtd.Lifetime.CreateSubLifetime("MainThread"));
      myPublicLtd = myLtd.Lifetime.CreateSubLifetimeDefinition("dotMemory Unit app");

      myInstanceName = instanceName;
      myCreateAbortUpEvent = ExternalProcess.CreateAbortUpEvent(myInstanceName);
    }

    public Lifetime Lifetime => myPublicLtd.Lifetime;

    public IThreading MainThread { get; }

    public int Run()
    {
      // The wait is unregistered when the public lifetime ends; executeOnlyOnce is true, so the
      // callback fires at most once.
      Lifetime.AddBracket(() => ThreadPool.RegisterWaitForSingleObject(myCreateAbortUpEvent, OnExternalyAborted, null, Timeout.Infinite, true), p => p.Unregister(null));

      var processUpEvent = ExternalProcess.CreateProcessUpEvent(myInstanceName);
      processUpEvent.Set();

      // Runs until myClosed is true, and only the queued close action sets it.
      JetDispatcher.Run(() => !myClosed, TimeSpan.MaxValue);

      // Ending the root lifetime also ends the main-thread invocator's lifetime and the public
      // lifetime, if it is still alive.
      myLtd.Terminate();

      return myExitCode;
    }

    public void Close(int exitCode)
    {
      DoClose(exitCode);
    }

    private void OnExternalyAborted(object state, bool timedOut)
    {
      DoClose(DotMemoryUnitServiceConstants.ExitCode.UserAbort);
    }

    private void DoClose(int exitCode)
    {
      // do not allow closing more than once
      if (Interlocked.Exchange(ref myClosingRequested, 1) == 1)
        return;

      // Lifetime.Eternal keeps this action from being cancelled by the lifetimes it terminates.
      MainThread.ExecuteOrQueue(Lifetime.Eternal, "Closing", () =>
      {
        ourLogger.Info("Close({0})", exitCode);

        myExitCode = exitCode;

        // Exceptions from termination actions are logged, not thrown, so the remaining steps still
        // run.
        ourLogger.Catch(myPublicLtd.Terminate);

        // Any re-entry through OnExternalyAborted returns early at the close flag.
        myCreateAbortUpEvent.Set();

        // Set last, so the loop in Run stops only after the exit code is stored and the public
        // lifetime has ended.
        myClosed = true;
      });
    }
  }
}
