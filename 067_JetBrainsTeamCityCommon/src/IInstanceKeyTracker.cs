/*
 * Exposes an untyped signal, CurrentKeyRaisingFront, for other components to subscribe to.
 */
using JetBrains.DataFlow;

namespace JetBrains.TeamCity.Common {
  public interface IInstanceKeyTracker {
    IUntypedSignal CurrentKeyRaisingFront { get; }
  }
}
