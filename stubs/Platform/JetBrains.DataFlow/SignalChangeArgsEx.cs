// Stand-in for the platform's handlers of a property's changes that take the change's arguments.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalChangeArgsEx
  {
    public static void Advise<T>(this Signal<T> signal, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler) =>
      signal.Advise(lifetime, value => handler(new PropertyChangedEventArgs<T>(value)));
  }
}
