// Stand-in for the platform's advising of a signal for as long as the signal lives (the eternal lifetime).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SimpleSignalEternalEx
  {
    public static void Advise(this ISimpleSignal signal, Action handler) => signal.Advise(Lifetime.Eternal, handler);
  }
}
