// Stand-in for the platform's flow of a property into a WPF element's dependency property: the element's property takes
// the value now and on each change, while the lifetime lasts.
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.DataFlow
{
  public static class DependencyPropertyFlowEx
  {
    public static void FlowInto<T>(this IProperty<T> source, Lifetime lifetime, DependencyObject target, DependencyProperty property)
    {
      target.SetValue(property, source.Value);
      source.Change.Advise(lifetime, value => target.SetValue(property, value));
    }
  }
}
