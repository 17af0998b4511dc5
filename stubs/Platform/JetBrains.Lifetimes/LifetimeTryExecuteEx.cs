// Stand-in for the platform's running of an action only while a lifetime lives.
using System;

namespace JetBrains.Lifetimes
{
  public static class LifetimeTryExecuteEx
  {
    /// <summary>Runs the action unless the lifetime has ended; whether it ran.</summary>
    public static bool TryExecute(this Lifetime lifetime, Action action)
    {
      if (!lifetime.IsAlive)
        return false;
      action();
      return true;
    }

    /// <summary>As TryExecute; with wrapExceptions, what the action throws is logged and not thrown.</summary>
    public static bool TryExecute(this Lifetime lifetime, Action action, bool wrapExceptions)
    {
      if (!wrapExceptions)
        return lifetime.TryExecute(action);
      try
      {
        return lifetime.TryExecute(action);
      }
      catch (Exception exception)
      {
        JetBrains.Util.Logging.Logger.LogExceptionSilently(exception);
        return true;
      }
    }
  }
}
