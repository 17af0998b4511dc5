// Stand-in for the platform's helper that keeps an object alive while a lifetime lasts.
using System;

namespace JetBrains.Lifetimes
{
  public static class LifetimeRefEx
  {
    public static void AddRef(this Lifetime lifetime, object value) => lifetime.OnTermination(() => GC.KeepAlive(value));
  }
}
