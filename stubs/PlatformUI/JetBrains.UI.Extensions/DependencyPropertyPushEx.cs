// Stand-in for the platform's setting of a WPF element's property for a lifetime: the value it had before comes back when
// the lifetime ends.
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class DependencyPropertyPushEx
  {
    public static void PushDependencyPropertyValue(this DependencyObject element, Lifetime lifetime, DependencyProperty property, object value)
    {
      var before = element.GetValue(property);
      element.SetValue(property, value);
      lifetime.OnTermination(() => element.SetValue(property, before));
    }
  }
}
