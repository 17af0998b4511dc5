// Stand-in for the platform's common predicates.
using System;

namespace JetBrains.Util
{
  public static class JetPredicate<T>
  {
    /// <summary>Takes everything.</summary>
    public static readonly Predicate<T> True = _ => true;
  }
}
