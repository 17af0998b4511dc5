// Stand-in for the platform's flows of a property's changes: its later values only into another property, its values
// that pass a test each for a lifetime of their own, and its value set.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyFlowChangesEx
  {
    /// <summary>Sets the target to each later value of the source (not to its present one), while the lifetime lasts.</summary>
    public static void FlowChangesInto<T>(this IProperty<T> source, Lifetime lifetime, IProperty<T> target) =>
      source.Change.Advise(lifetime, value => target.Value = value);

    /// <summary>Calls the handler with each value that passes the test, the present one first, each for a lifetime that ends
    /// with the next value.</summary>
    public static void ForEachValue<T>(this IProperty<T> property, Lifetime lifetime, Func<T, bool> test, Action<Lifetime, T> handler)
    {
      var valueLifetimes = new SequentialLifetimes(lifetime);
      void OnValue(T value)
      {
        if (test(value))
          valueLifetimes.Next(valueLifetime => handler(valueLifetime, value));
        else
          valueLifetimes.TerminateCurrent();
      }
      property.Change.Advise(lifetime, OnValue);
      OnValue(property.Value);
    }

    public static void SetValue<T>(this IProperty<T> property, T value) => property.Value = value;
  }
}
