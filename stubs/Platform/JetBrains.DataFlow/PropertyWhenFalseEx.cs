// Stand-in for the platform's handler of each time a flag is false.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyWhenFalseEx
  {
    /// <summary>Calls the handler each time the property is false (now, or when it turns false), with a lifetime that
    /// ends when it turns true or the given lifetime ends.</summary>
    public static void WhenFalse(this IProperty<bool> property, Lifetime lifetime, Action<Lifetime> handler)
    {
      LifetimeDefinition current = null;
      lifetime.OnTermination(() => current?.Terminate());
      void Update(bool value)
      {
        if (value)
        {
          current?.Terminate();
          current = null;
        }
        else if (current == null)
        {
          current = Lifetime.Define(lifetime);
          handler(current.Lifetime);
        }
      }
      property.Change.Advise(lifetime, Update);
      Update(property.Value);
    }
  }
}
