// Stand-in for the platform's handler of a boolean signal's falling front: called each time the value becomes false.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalFallingFrontEx
  {
    public static void Advise_FallingFront(this Signal<bool> signal, Lifetime lifetime, Action handler) =>
      signal.Advise(lifetime, value =>
      {
        if (!value) handler();
      });

    /// <summary>As Advise_FallingFront: each new value false calls the handler.</summary>
    public static void Advise_FallingFrontHasNew(this Signal<bool> signal, Lifetime lifetime, Action handler) =>
      signal.Advise_FallingFront(lifetime, handler);
  }
}
