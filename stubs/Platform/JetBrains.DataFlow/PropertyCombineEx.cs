// Stand-in for the platform's combination of properties: a property of the values of both (a pair, or a triple when the
// first is a pair), set again when either changes, while the lifetime of the first's owner lasts.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyCombineEx
  {
    public static IProperty<(T1, T2)> Combine<T1, T2>(this IProperty<T1> first, IProperty<T2> second)
    {
      var combined = new Property<(T1, T2)>("Combine", (first.Value, second.Value));
      first.Change.Advise(Lifetime.Eternal, value => combined.Value = (value, second.Value));
      second.Change.Advise(Lifetime.Eternal, value => combined.Value = (first.Value, value));
      return combined;
    }

    public static IProperty<(T1, T2, T3)> Combine<T1, T2, T3>(this IProperty<(T1, T2)> first, IProperty<T3> second)
    {
      var combined = new Property<(T1, T2, T3)>("Combine", (first.Value.Item1, first.Value.Item2, second.Value));
      first.Change.Advise(Lifetime.Eternal, value => combined.Value = (value.Item1, value.Item2, second.Value));
      second.Change.Advise(Lifetime.Eternal, value => combined.Value = (first.Value.Item1, first.Value.Item2, value));
      return combined;
    }
  }
}
