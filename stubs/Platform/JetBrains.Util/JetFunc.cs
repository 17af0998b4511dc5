// Stand-in for the platform's ready-made predicates of one argument.
using System;

namespace JetBrains.Util
{
  public static class JetFunc<T>
  {
    public static readonly Func<T, bool> True = _ => true;
  }
}
