// Stand-in for the platform's bounds of a property's value: a value set outside them is brought back to the nearest.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Extensions
{
  public static class PropertyRangeEx
  {
    public static Property<double> EnsureNotOutside(this Property<double> property, double min, double max)
    {
      property.Change.Advise(Lifetime.Eternal, value =>
      {
        var bounded = Math.Max(min, Math.Min(max, value));
        if (bounded != value)
          property.Value = bounded;
      });
      return property;
    }
  }
}
