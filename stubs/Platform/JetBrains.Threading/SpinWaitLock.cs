// Stand-in for the platform's light lock: one thread at a time between Enter and Exit; a thread may enter it again.
using System.Threading;

namespace JetBrains.Threading
{
  public sealed class SpinWaitLock
  {
    public void Enter() => Monitor.Enter(this);

    public void Exit() => Monitor.Exit(this);
  }
}
