// Stand-in for the platform's helpers that follow a protocol property's values each with its own lifetime, as the data
// flow's properties are followed: while a flag is true, and while a value is not null.
using System;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Threading.Synchronization
{
  public static class ViewablePropertyLifetimesEx
  {
    /// <summary>Calls the handler each time the property becomes true (at once when it is true now), with a lifetime
    /// that ends when it turns false or the given lifetime ends.</summary>
    public static void WhenTrue(this IViewableProperty<bool> property, Lifetime lifetime, Action<Lifetime> handler) =>
      property.ForEachValue(lifetime, (valueLifetime, value) =>
      {
        if (value)
          handler(valueLifetime);
      });

    /// <summary>Calls the handler for each value that is not null, with a lifetime that ends when the value changes.</summary>
    public static void ForEachValue_NotNull<T>(this IViewableProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler)
      where T : class =>
      property.ForEachValue(lifetime, (valueLifetime, value) =>
      {
        if (value != null)
          handler(valueLifetime, value);
      });

    private static void ForEachValue<T>(this IViewableProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      var valueLifetimes = new SequentialLifetimes(lifetime);
      property.Advise(lifetime, value => valueLifetimes.Next(valueLifetime => handler(valueLifetime, value)));
    }
  }
}
