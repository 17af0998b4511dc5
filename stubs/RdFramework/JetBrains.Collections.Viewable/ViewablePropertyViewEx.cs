// Stand-in for the protocol framework's view of a property: the handler gets each value with a lifetime that lasts until
// the next value (or the end of the lifetime given).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewablePropertyViewEx
  {
    public static void View<T>(this IViewableProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      LifetimeDefinition current = null;
      lifetime.OnTermination(() => current?.Terminate());
      property.Advise(lifetime, value =>
      {
        current?.Terminate();
        current = Lifetime.Define(lifetime);
        handler(current.Lifetime, value);
      });
    }
  }
}
