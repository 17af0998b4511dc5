// Stand-in for the platform's ready-made predicates of two arguments.
using System;

namespace JetBrains.Util
{
  public static class JetFunc<T1, T2>
  {
    public static readonly Func<T1, T2, bool> True = (_, __) => true;
  }
}
