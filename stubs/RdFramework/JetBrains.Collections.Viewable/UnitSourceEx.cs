// Stand-in for the protocol framework's handler of a source of no value: called each time the source fires.
using System;
using JetBrains.Core;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class UnitSourceEx
  {
    public static void Advise(this ISource<Unit> source, Lifetime lifetime, Action handler) => source.Advise(lifetime, _ => handler());
  }
}
