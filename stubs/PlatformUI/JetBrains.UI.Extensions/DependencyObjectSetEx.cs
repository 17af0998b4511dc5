// Stand-in for the platform's helpers of WPF dependency objects: a property's value set.
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class DependencyObjectSetEx
  {
    public static void Set(this DependencyObject element, DependencyProperty property, object value) => element.SetValue(property, value);
  }
}
