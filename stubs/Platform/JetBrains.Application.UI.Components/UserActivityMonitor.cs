// Stand-in for the IDE's monitor of the user's activity (a host, not rebuilt): Init starts watching; here there is no
// input to watch.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.UI.Components
{
  public class UserActivityMonitor
  {
    public UserActivityMonitor(Lifetime lifetime, IThreading invocator, IIsApplicationActiveState appactive, ILogger logger)
    {
      Init(lifetime, invocator, appactive, logger);
    }

    protected virtual void Init(Lifetime lifetime, IThreading invocator, IIsApplicationActiveState appactive, ILogger logger)
    {
    }
  }
}
