// Stand-in for the platform's running of an action on a dispatcher later when the dispatcher allows code to wait for it
// (AsyncBehaviorAllowed; tests turn it off), else now; it runs with the lifetime and not once the lifetime has ended.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public static class JetDispatcherAsyncEx
  {
    public static void ExecuteAsyncIfAllowedOrSync(this JetDispatcher dispatcher, Lifetime lifetime, Action<Lifetime> action)
    {
      if (dispatcher.AsyncBehaviorAllowed.Value)
        dispatcher.BeginInvoke(lifetime, "ExecuteAsyncIfAllowedOrSync", () => action(lifetime));
      else if (lifetime.IsAlive)
        action(lifetime);
    }
  }
}
