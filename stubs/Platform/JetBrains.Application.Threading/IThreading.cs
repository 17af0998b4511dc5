// Stand-in for the platform's threading service of the application: its queue of background tasks, and actions queued
// to run later.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public interface IThreading
  {
    ITaskHost Tasks { get; }

    /// <summary>Runs the action after the delay unless the lifetime has ended by then; the name is for reading only.</summary>
    void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action);
  }
}
