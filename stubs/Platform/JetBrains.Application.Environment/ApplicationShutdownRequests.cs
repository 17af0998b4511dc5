// Stand-in for the platform's requests to shut the application down: the application host runs a program that has no
// main method until a component requests the shutdown.
using System.Threading;

namespace JetBrains.Application.Environment
{
  public class ApplicationShutdownRequests
  {
    private readonly ManualResetEvent myRequested = new ManualResetEvent(false);

    public enum ShutdownErrorStatus
    {
      Normal,

      /// <summary>The user asked for it.</summary>
      UserRequest,

      /// <summary>The application is to start again once it has shut down.</summary>
      Restart
    }

    /// <summary>Set once the shutdown is requested.</summary>
    public WaitHandle Requested => myRequested;

    public void ShutdownRequested(ShutdownErrorStatus status) => myRequested.Set();

    /// <summary>Requests a normal shutdown.</summary>
    public void ShutdownRequested() => ShutdownRequested(ShutdownErrorStatus.Normal);
  }
}
