// Stand-in for the platform's flow of a collection whose changes can be followed into another: each item there and added
// goes into the target converted, and leaves it when removed, while the lifetime lasts.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionEventsFlowIntoEx
  {
    public static void FlowInto<TSource, TTarget>(this ICollectionEvents<TSource> source, Lifetime lifetime, ICollection<TTarget> target,
      Func<TSource, TTarget> convert)
    {
      var converted = new Dictionary<TSource, List<TTarget>>();
      void Add(TSource item)
      {
        var value = convert(item);
        if (!converted.TryGetValue(item, out var values))
          converted[item] = values = new List<TTarget>();
        values.Add(value);
        target.Add(value);
      }
      source.AddRemove.Advise(lifetime, args =>
      {
        if (args.IsAdding)
          Add(args.Value);
        else if (converted.TryGetValue(args.Value, out var values) && values.Count > 0)
        {
          target.Remove(values[0]);
          values.RemoveAt(0);
        }
      });
      foreach (var item in source.ToList())
        Add(item);
    }
  }
}
