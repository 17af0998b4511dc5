// Stand-in for the platform's barrier of background jobs: each job queued runs off the caller's thread at once; when the
// barrier is disposed, it waits for all of them and throws the failure of any (none runs once the lifetime has ended).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Reader.API;

namespace JetBrains.Application.Threading.Tasks
{
  public sealed class TaskBarrier : IDisposable
  {
    private readonly Lifetime myLifetime;
    private readonly TaskCreationOptions myOptions;
    private readonly List<Task> myTasks = new List<Task>();

    internal TaskBarrier(Lifetime lifetime, TaskCreationOptions options)
    {
      myLifetime = lifetime;
      myOptions = options;
    }

    /// <summary>The module context is for reading only.</summary>
    public void EnqueueJob(Action job, UniversalModuleReferenceContext context)
    {
      if (!myLifetime.IsAlive)
        return;
      lock (myTasks)
        myTasks.Add(Task.Factory.StartNew(job, System.Threading.CancellationToken.None, myOptions, TaskScheduler.Default));
    }

    public void Dispose()
    {
      Task[] tasks;
      lock (myTasks)
        tasks = myTasks.ToArray();
      try
      {
        Task.WaitAll(tasks);
      }
      catch (AggregateException exception)
      {
        throw exception.InnerExceptions[0];
      }
    }
  }
}
