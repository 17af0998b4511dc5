// Stand-in for the platform's helper that puts an item into a collection under a lifetime of its own.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionEventsLifetimeEx
  {
    /// <summary>Makes the item under a lifetime nested in the given one and adds it: the item leaves the collection
    /// when that lifetime ends, and removing the item ends that lifetime.</summary>
    public static void AddItemUnderLifetime<T>(this ICollectionEvents<T> collection, Lifetime lifetime, Func<Lifetime, LifetimeDefinition, T> make)
    {
      var definition = Lifetime.Define(lifetime);
      var item = make(definition.Lifetime, definition);
      collection.AddRemove.Advise(definition.Lifetime, args =>
      {
        if (!args.IsAdding && Equals(args.Value, item))
          definition.Terminate();
      });
      definition.Lifetime.OnTermination(() => collection.Remove(item));
      collection.Add(item);
    }
  }
}
