// Stand-in for the platform's view of a property: a handler of each of its values.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyViewEx
  {
    /// <summary>Calls the handler with the value now and with each new value, each time with a lifetime that ends when
    /// the value changes again or the given lifetime ends.</summary>
    public static void View<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      LifetimeDefinition current = null;
      lifetime.OnTermination(() => current?.Terminate());
      void Update(T value)
      {
        current?.Terminate();
        current = Lifetime.Define(lifetime);
        handler(current.Lifetime, value);
      }
      property.Change.Advise(lifetime, Update);
      Update(property.Value);
    }
  }
}
