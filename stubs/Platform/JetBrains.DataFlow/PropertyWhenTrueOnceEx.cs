// Stand-in for the platform's handler of the first time a flag is true.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyWhenTrueOnceEx
  {
    /// <summary>Calls the handler once, when the property is true (now or later), while the lifetime lasts.</summary>
    public static void WhenTrueOnce(this IProperty<bool> property, Lifetime lifetime, Action handler)
    {
      var once = Lifetime.Define(lifetime);
      property.Change.Advise(once.Lifetime, value =>
      {
        if (value && once.Lifetime.IsAlive)
        {
          once.Terminate();
          handler();
        }
      });
      if (property.Value && once.Lifetime.IsAlive)
      {
        once.Terminate();
        handler();
      }
    }
  }
}
