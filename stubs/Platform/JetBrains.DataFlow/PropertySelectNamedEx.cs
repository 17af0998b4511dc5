// Stand-in for the platform's property of a value made from another's, for good: it takes the selector's value of the
// source's now and on each change.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertySelectNamedEx
  {
    public static IProperty<TResult> Select<TSource, TResult>(this IProperty<TSource> source, string name, Func<TSource, TResult> selector) =>
      source.Select(Lifetime.Eternal, name, selector);
  }
}
