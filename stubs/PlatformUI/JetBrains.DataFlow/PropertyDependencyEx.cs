// Stand-in for the platform's flow of a property into a WPF dependency property.
using System;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyDependencyEx
  {
    /// <summary>The element's dependency property takes the property's value, converted, now and on each change while
    /// the lifetime lives.</summary>
    public static void FlowInto<T, TValue>(this IProperty<T> source, Lifetime lifetime, DependencyObject target, DependencyProperty property, Func<T, TValue> convert)
    {
      target.SetValue(property, convert(source.Value));
      source.Change.Advise(lifetime, value => target.SetValue(property, convert(value)));
    }
  }
}
