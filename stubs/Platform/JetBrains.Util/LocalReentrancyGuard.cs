// Stand-in for the platform's guard of one piece of work against running inside itself: an action asked for while
// another runs under the same guard is not run.
using System;

namespace JetBrains.Util
{
  public sealed class LocalReentrancyGuard
  {
    private bool myExecuting;

    /// <summary>Runs the action unless one runs under the guard; whether it ran.</summary>
    public bool TryExecute(Action action)
    {
      if (myExecuting)
        return false;
      myExecuting = true;
      try
      {
        action();
      }
      finally
      {
        myExecuting = false;
      }
      return true;
    }
  }
}
