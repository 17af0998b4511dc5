// Stand-in for the platform's flow of a property into a WPF element's dependency property, called on the wrapper: the
// element's property takes the value now and on each change (through its CLR wrapper where it has one), while the
// lifetime lasts.
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.DataFlow
{
  public static class DependencyPropertyWrapper
  {
    public static void FlowInto<T>(IProperty<T> source, Lifetime lifetime, DependencyObject target, DependencyProperty property)
    {
      // Through the property's CLR wrapper where the element has one, else the dependency property itself.
      var wrapper = target.GetType().GetProperty(property.Name);
      void Set(T value)
      {
        if (wrapper != null && wrapper.CanWrite)
          wrapper.SetValue(target, value);
        else
          target.SetValue(property, value);
      }
      Set(source.Value);
      source.Change.Advise(lifetime, Set);
    }
  }
}
