// Stand-in for the platform's advising of the changes of a property of values (which are never null).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalNewValueStructEx
  {
    /// <summary>Calls the handler with the arguments of each later change.</summary>
    public static void Advise_NewNotNull<T>(this Signal<T> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler) where T : struct =>
      signal.Advise(lifetime, value => handler(new PropertyChangedEventArgs<T>(value)));
  }
}
