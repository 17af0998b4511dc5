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

    /// <summary>Fired when the user switches to another context of work; never here.</summary>
    public JetBrains.DataFlow.ISignal<bool> UserContextSwitch { get; } = new JetBrains.DataFlow.Signal<bool>();

    protected virtual void Init(Lifetime lifetime, IThreading invocator, IIsApplicationActiveState appactive, ILogger logger)
    {
    }
  }
}
