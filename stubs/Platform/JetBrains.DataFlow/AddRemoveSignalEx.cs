// Stand-in for the platform's handlers of a collection's additions and removals, and their flow into another signal.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class AddRemoveSignalEx
  {
    public static void Advise_NoAcknowledgement<T>(this AddRemoveSignal<T> signal, Lifetime lifetime, Action<AddRemoveEventArgs<T>> handler) =>
      signal.Advise(lifetime, handler);

    /// <summary>Fires the target, later on the dispatcher, after firings of the source (several before it runs fire it once).</summary>
    public static void FlowDeferredInto<T>(this ISignal<T> source, ISimpleSignal target)
    {
      var dispatcher = JetBrains.Threading.JetDispatcher.CurrentDispatcher;
      var pending = false;
      source.Advise(Lifetime.Eternal, _ =>
      {
        lock (target)
        {
          if (pending)
            return;
          pending = true;
        }
        dispatcher.BeginInvoke(Lifetime.Eternal, "FlowDeferredInto", () =>
        {
          lock (target)
            pending = false;
          target.Fire();
        });
      });
    }
  }
}
