// Stand-in for the profilers' external storage: the helper process (of an architecture) that holds big data structures
// out of the main process. Not rebuilt as a process: it runs in this one, and counts as exited when its lifetime ends.
using System;
using System.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.Remoting
{
  public sealed class ExternalStorage
  {
    private readonly ManualResetEvent myExited = new ManualResetEvent(false);

    private ExternalStorage(Lifetime lifetime)
    {
      lifetime.OnTermination(() => myExited.Set());
    }

    /// <summary>The errors of the storage go to the handler.</summary>
    public static ExternalStorage Create(Lifetime lifetime, Action<Exception> onError, PlatformKind platform) => new ExternalStorage(lifetime);

    public RemoteCommunicator RemoteCommunicator { get; } = new RemoteCommunicator();

    public WaitHandle Exited => myExited;
  }
}
