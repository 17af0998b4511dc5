// Stand-in for the platform's flow of a signal into a signal of the protocol: each value fired on the one is fired on the
// other (converted, when a conversion is given) while the lifetime lasts; a property's value flows now and on each change.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class SignalIntoViewableEx
  {
    public static void FlowInto<T>(this ISignal<T> source, Lifetime lifetime, JetBrains.Collections.Viewable.ISignal<T> target) =>
      source.Advise(lifetime, target.Fire);

    public static void FlowInto<TSource, TTarget>(this ISignal<TSource> source, Lifetime lifetime, JetBrains.Collections.Viewable.ISignal<TTarget> target,
      Func<TSource, TTarget> convert) =>
      source.Advise(lifetime, value => target.Fire(convert(value)));

    public static void FlowInto<T>(this IProperty<T> source, Lifetime lifetime, JetBrains.Collections.Viewable.IViewableProperty<T> target)
    {
      target.Value = source.Value;
      source.Change.Advise(lifetime, value => target.Value = value);
    }
  }
}
