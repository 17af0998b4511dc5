// Stand-in for the platform's brackets on a lifetime, reached from all of the platform's namespaces: the opening runs
// now, the closing when the lifetime ends.
using System;
using JetBrains.Lifetimes;

namespace JetBrains
{
  public static class LifetimeAddBracketEx
  {
    public static void AddBracket(this Lifetime lifetime, Action opening, Action closing) => lifetime.Bracket(opening, closing);
  }
}
