// Stand-in for the platform's standard preconditions of signals: a signal made read-only with a token is fired only
// through that token, so that only its owner fires it.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class StandardPreconditions
  {
    /// <summary>Turns the signal read-only for all but the token, for the lifetime; returns the signal.</summary>
    public static SimpleSignal EnsureReadonly(this SimpleSignal signal, Lifetime lifetime, ReadonlyToken token)
    {
      signal.EnsureReadonly(lifetime, token);
      return signal;
    }

    /// <summary>Fires the value through the token that the signal was made read-only with.</summary>
    public static void Fire<T>(this ISignal<T> signal, T value, ReadonlyToken token) => ((Signal<T>) signal).Fire(value, token);

    /// <summary>The right to fire the signals made read-only with it; the name is for messages.</summary>
    public sealed class ReadonlyToken
    {
      private readonly string myName;

      public ReadonlyToken(string name)
      {
        myName = name;
      }

      public override string ToString() => myName;
    }
  }
}
