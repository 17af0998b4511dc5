// Stand-in for the platform's helpers of signals: advising with change arguments, on a rising edge or on a value, one signal
// flowing into another, and in-out firing.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.DataFlow
{
  public static class SignalEx
  {
    /// <summary>Calls the handler with the arguments of each later change.</summary>
    public static void Advise_NoAcknowledgement<T>(this Signal<T> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler) =>
      signal.Advise(lifetime, value => handler(new PropertyChangedEventArgs<T>(value)));

    /// <summary>Calls the handler with the arguments of each later change, each of which has a new value.</summary>
    public static void Advise_HasNew<T>(this Signal<T> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler) =>
      signal.Advise(lifetime, value => handler(new PropertyChangedEventArgs<T>(value)));

    /// <summary>As above, for as long as the signal lives.</summary>
    public static void Advise_HasNew<T>(this Signal<T> signal, Action<PropertyChangedEventArgs<T>> handler) =>
      signal.Advise_HasNew(Lifetime.Eternal, handler);

    /// <summary>Calls the handler on each later change, each of which has a new value.</summary>
    public static void Advise_HasNew<T>(this Signal<T> signal, Lifetime lifetime, Action handler) =>
      signal.Advise(lifetime, value => handler());

    /// <summary>Calls the handler each time the value becomes the one given.</summary>
    public static void Advise_When<T>(this Signal<T> signal, Lifetime lifetime, T value, Action handler) =>
      signal.Advise(lifetime, newValue =>
      {
        if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(newValue, value)) handler();
      });

    /// <summary>Calls the handler each time the value becomes true.</summary>
    public static void Advise_RaisingFront(this Signal<bool> signal, Lifetime lifetime, Action handler) =>
      signal.Advise(lifetime, value =>
      {
        if (value) handler();
      });

    /// <summary>Calls the handler with the value each time the value becomes true.</summary>
    public static void Advise_RaisingFront(this Signal<bool> signal, Lifetime lifetime, Action<bool> handler) =>
      signal.Advise(lifetime, value =>
      {
        if (value) handler(value);
      });

    /// <summary>Fires each value of the source on the target, while the lifetime lives.</summary>
    public static void FlowInto<T>(this ISignal<T> source, Lifetime lifetime, ISignal<T> target) => source.Advise(lifetime, target.Fire);

    /// <summary>Fires the simple target on each value of the source, while the lifetime lives.</summary>
    public static void FlowInto<T>(this ISignal<T> source, Lifetime lifetime, ISimpleSignal target) => source.Advise(lifetime, value => target.Fire());

    /// <summary>Fires the input and gives back the output that the handlers set.</summary>
    public static TOut FireInOut<TIn, TOut>(this ISignal<InOutEventArgs<TIn, TOut>> signal, TIn input)
    {
      var args = new InOutEventArgs<TIn, TOut>(input);
      signal.Fire(args);
      return args.Out;
    }

    /// <summary>Logs each firing of the signal, as a verbose record, while the lifetime lives.</summary>
    public static void LogFirings<T>(this ISignal<T> signal, Lifetime lifetime, JetBrains.Util.ILogger logger) =>
      signal.Advise(lifetime, value => JetBrains.Util.LoggerEx.Verbose(logger, "Fired: {0}", value));

    /// <summary>Calls the handler on each firing, whatever its value.</summary>
    public static void Advise<T>(this ISignal<T> signal, Lifetime lifetime, Action handler) => signal.Advise(lifetime, _ => handler());

    /// <summary>Each firing of the source fires the target later, on the dispatcher of the thread that set up the flow;
    /// firings before the target has fired come out as one.</summary>
    public static void FlowDeferredInto(this ISimpleSignal source, Lifetime lifetime, ISimpleSignal target)
    {
      var dispatcher = JetBrains.Threading.JetDispatcher.CurrentDispatcher;
      var pending = false;
      source.Advise(lifetime, () =>
      {
        lock (target)
        {
          if (pending)
            return;
          pending = true;
        }
        dispatcher.BeginInvoke(lifetime, "FlowDeferredInto", () =>
        {
          lock (target)
            pending = false;
          target.Fire();
        });
      });
    }
  }
}
