// Stand-in for the platform's projection of a property: a property of the function of its value, now and on each
// change, while the lifetime lives; the name is for reading only.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertySelectEx
  {
    public static IProperty<TResult> Select<TSource, TResult>(this IProperty<TSource> source, Lifetime lifetime, string name, Func<TSource, TResult> selector)
    {
      var result = new Property<TResult>(lifetime, name, selector(source.Value));
      source.Change.Advise(lifetime, value => result.Value = selector(value));
      return result;
    }
  }
}
