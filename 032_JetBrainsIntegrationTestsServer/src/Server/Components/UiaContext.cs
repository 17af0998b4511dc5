/*
 * Gives callers a dedicated dispatcher thread named "UIA" alongside the application's threading
 * services. The constructor starts that thread and keeps its task scheduler, and GetYieldToUia
 * wraps the scheduler in an awaiter for the UIA thread.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components;
using JetBrains.Threading;

namespace JetBrains.IntegrationTestsServer.Server.Components
{
  public class UiaContext : IUiaContext
  {
    private readonly IThreading myThreading;
    private readonly JetDispatcherTaskScheduler myUiaScheduler;

    public UiaContext(Lifetime lifetime, IThreading threading)
    {
      myThreading = threading;

      // The dispatcher thread is bound to the constructor's lifetime.
      var uiaDispatcher = JetDispatcher.CreateDispatcherThread(lifetime, "UIA");
      myUiaScheduler = uiaDispatcher.GetTaskScheduler();
    }

    public IThreading Threading => myThreading;
    public JetDispatcherTaskScheduler UiaScheduler => myUiaScheduler;

    /// <summary>
    /// The lifetime passed here only scopes this awaiter.
    /// </summary>
    public ITaskHostEx2.SchedulerAwaiter GetYieldToUia(Lifetime lifetime) => new ITaskHostEx2.SchedulerAwaiter(
      lifetime, myUiaScheduler, null, myThreading.Tasks);
  }
}
