// Stand-in for the protocol framework's helpers of its reactive values: a handler for each time a flag turns true.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ReactiveEx
  {
    /// <summary>Calls the handler with the value's lifetime each time the property becomes true, and at once when it
    /// is true now.</summary>
    public static void WhenTrue(this IViewableProperty<bool> property, Lifetime lifetime, Action<Lifetime> handler) =>
      property.Advise(lifetime, value =>
      {
        if (value)
          handler(lifetime);
      });
  }
}
