// Stand-in for the platform's following of a property of values (an enum, a number) that are never null: each value,
// the present one first, for a lifetime that ends with the next.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyValueNotNullEx
  {
    public static void ForEachValue_NotNull<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler) where T : struct =>
      property.ForEachValue(lifetime, handler);
  }
}
