/*
 * Exposes the threading host and a Uia dispatcher scheduler, plus an awaiter that switches onto
 * that scheduler within a lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components
{
  public interface IUiaContext
  {
    IThreading Threading { get; }
    JetDispatcherTaskScheduler UiaScheduler { get; }

    ITaskHostEx2.SchedulerAwaiter GetYieldToUia([NotNull] Lifetime lifetime);
  }
}
