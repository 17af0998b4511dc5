// Stand-in for the platform's handler of a signal that takes no value: called on each firing while the lifetime lasts.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalAdviseActionEx
  {
    public static void Advise<T>(this Signal<T> signal, Lifetime lifetime, Action handler) => signal.Advise(lifetime, _ => handler());
  }
}
