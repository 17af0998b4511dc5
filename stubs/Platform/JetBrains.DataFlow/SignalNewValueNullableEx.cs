// Stand-in for the platform's advising of the changes of a property of values that may be missing (null).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalNewValueNullableEx
  {
    /// <summary>Calls the handler with the arguments of each later change to a value (none for a change to null).</summary>
    public static void Advise_NewNotNull<T>(this Signal<T?> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T?>> handler) where T : struct =>
      signal.Advise(lifetime, value =>
      {
        if (value.HasValue)
          handler(new PropertyChangedEventArgs<T?>(value));
      });
  }
}
