// Stand-in for the platform's choice of where a task of the application's task host runs.
namespace JetBrains.Application.Threading.Tasks
{
  public enum Scheduling
  {
    /// <summary>On the main thread's dispatcher.</summary>
    MainDispatcher,

    /// <summary>On the main thread's dispatcher.</summary>
    MainThreadDispatcher,

    /// <summary>On the main thread, under the guard of the model's changes.</summary>
    MainGuard,

    /// <summary>As MainGuard, under the name that other callers use.</summary>
    MainGuarded,

    /// <summary>On the main thread's dispatcher, free of the guard, in the background of other work (here: in the order
    /// queued).</summary>
    MainDispatcherFreeBackground,
    /// <summary>On a pool thread.</summary>
    FreeThreaded,

    /// <summary>On the main thread's dispatcher, when it has nothing more urgent to do (here: in the order queued).</summary>
    MainThreadIdleInteractive,

    /// <summary>On the main thread's dispatcher.</summary>
    MainThread,

    /// <summary>On the main thread's dispatcher, affinitized to it (here: as MainThread).</summary>
    MainThreadAffinitized,

    /// <summary>On the UI dispatcher, at a low priority (here: in the order queued).</summary>
    UIDispatcherAsyncLowPrio,

    /// <summary>On the main thread's dispatcher, reentering it where it runs already (here: as MainThread).</summary>
    Reentrant,

    /// <summary>Where the host runs tasks by default: on a pool thread.</summary>
    Default = FreeThreaded
  }
}
