// Stand-in for the platform's firing of a signal later, on a dispatcher's thread: queued there, and fired then unless
// the lifetime has ended by then.
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.DataFlow
{
  public static class SignalBeginFireEx
  {
    public static void BeginFire(this ISimpleSignal signal, Lifetime lifetime, JetDispatcher dispatcher) =>
      dispatcher.BeginInvoke(lifetime, "BeginFire", signal.Fire);

    public static void BeginFire<T>(this ISignal<T> signal, Lifetime lifetime, JetDispatcher dispatcher, T value) =>
      dispatcher.BeginInvoke(lifetime, "BeginFire", () => signal.Fire(value));

    public static void BeginFire<T>(this ISignal<T> signal, JetDispatcher dispatcher, T value) =>
      dispatcher.BeginInvoke("BeginFire", () => signal.Fire(value));
  }
}
