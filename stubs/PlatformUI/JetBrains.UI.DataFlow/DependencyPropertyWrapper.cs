// Stand-in for the platform's flow of a property into a WPF element's dependency property, called on the wrapper: the
// element's property takes the value now and on each change, while the lifetime lasts.
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.DataFlow
{
  public static class DependencyPropertyWrapper
  {
    public static void FlowInto<T>(IProperty<T> source, Lifetime lifetime, DependencyObject target, DependencyProperty property) =>
      source.FlowInto(lifetime, target, property);
  }
}
