// Stand-in for the platform's invoker of a tree grid's actions under the reentrancy guard.
using System;
using JetBrains.Threading;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public class ReentrancyGuardedActionInvocator
  {
    private readonly ReentrancyGuard myGuard;

    public ReentrancyGuardedActionInvocator(ReentrancyGuard guard)
    {
      myGuard = guard;
    }

    public void Invoke(string name, Action action) => myGuard.Execute(name, action);
  }
}
