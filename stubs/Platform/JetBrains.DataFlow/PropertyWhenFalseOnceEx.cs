// Stand-in for the platform's handler of the first time a flag is false.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyWhenFalseOnceEx
  {
    /// <summary>Calls the handler once, when the property is false (now or later), while the lifetime lasts.</summary>
    public static void WhenFalseOnce(this IProperty<bool> property, Lifetime lifetime, Action handler)
    {
      var once = Lifetime.Define(lifetime);
      property.Change.Advise(once.Lifetime, value =>
      {
        if (!value && once.Lifetime.IsAlive)
        {
          once.Terminate();
          handler();
        }
      });
      if (!property.Value && once.Lifetime.IsAlive)
      {
        once.Terminate();
        handler();
      }
    }
  }
}
