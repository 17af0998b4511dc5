// Stand-in for the platform's binding of a WPF element's property.
using System.Windows;
using System.Windows.Data;

namespace JetBrains.UI.Extensions
{
  public static class FrameworkElementBindEx
  {
    public static void Bind(this FrameworkElement element, DependencyProperty property, BindingBase binding) =>
      element.SetBinding(property, binding);
  }
}
