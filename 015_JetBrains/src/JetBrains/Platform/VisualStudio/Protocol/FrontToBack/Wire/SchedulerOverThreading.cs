/*
 * Adapts IThreading to IScheduler. Each queued action goes to the threading queue under the
 * lifetime given at construction, labelled "Scheduler action".
 */
using System;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Application.Threading;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Wire
{
  public class SchedulerOverThreading : IScheduler
  {
    private readonly Lifetime myLifetime;
    private readonly IThreading myThreading;
    
    public SchedulerOverThreading(Lifetime lifetime, IThreading threading)
    {
      myLifetime = lifetime;
      myThreading = threading;
    }

    public void Queue(Action action)
    {
      // Every action is queued under the same stored lifetime and the same label, whichever caller
      // queues it.
      myThreading.Queue(myLifetime, "Scheduler action", action);
    }

    
    /// <summary>
    /// Both answers are constants: the scheduler always reports itself active and never out of
    /// order, whatever the lifetime's state.
    /// </summary>
    public bool IsActive => true;
    public bool OutOfOrderExecution => false;
  }
}
