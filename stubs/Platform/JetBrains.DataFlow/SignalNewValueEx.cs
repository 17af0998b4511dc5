// Stand-in for the platform's helpers of a property's change signal that look at the new value.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalNewValueEx
  {
    /// <summary>Calls the handler with the arguments of each later change whose new value is not null.</summary>
    public static void Advise_NewNotNull<T>(this Signal<T> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler) where T : class =>
      signal.Advise(lifetime, value =>
      {
        if (value != null)
          handler(new PropertyChangedEventArgs<T>(value));
      });
  }
}
