// Stand-in for the platform's shell locks: the rules of which thread may read the shared model, and the threading of
// the shell that they guard.
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public interface IShellLocks : IThreading
  {
    /// <summary>Throws when the calling thread may not read.</summary>
    void AssertReadAccessAllowed();

    /// <summary>The guard under which the model is changed.</summary>
    new ReentrancyGuard ReentrancyGuard { get; }

    /// <summary>Takes the read lock of the model until the cookie is disposed; writers wait meanwhile.</summary>
    System.IDisposable UsingReadLock();

    /// <summary>Throws off the main thread.</summary>
    void AssertMainThread();

    /// <summary>The host of tasks, whose main thread is the locks' one.</summary>
    JetBrains.Util.Threading.Tasks.ITaskHost Tasks { get; }

    /// <summary>The dispatcher of the main thread.</summary>
    JetDispatcher Dispatcher { get; }
  }
}
