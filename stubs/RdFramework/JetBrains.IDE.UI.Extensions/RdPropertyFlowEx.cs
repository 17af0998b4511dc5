// Stand-in for the platform's flow of values between platform properties and protocol properties.
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.UI.Extensions
{
  public static class RdPropertyFlowEx
  {
    /// <summary>The protocol property takes the platform property's value now and on each change, while the lifetime
    /// lives.</summary>
    public static void FlowIntoRd<T>(this IProperty<T> source, Lifetime lifetime, IViewableProperty<T> target)
    {
      target.Value = source.Value;
      source.Change.Advise(lifetime, value => target.Value = value);
    }

    /// <summary>The platform property takes the protocol property's values, now (if it has one) and on each change,
    /// while the lifetime lives.</summary>
    public static void FlowInto<T>(this IViewableProperty<T> source, Lifetime lifetime, IProperty<T> target) =>
      source.Advise(lifetime, value => target.Value = value);
  }
}
