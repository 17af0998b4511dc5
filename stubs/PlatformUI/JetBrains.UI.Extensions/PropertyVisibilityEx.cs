// Stand-in for the platform's flow of a flag into a WPF element's visibility: shown while it is true, collapsed while
// it is false, for as long as the lifetime lives.
using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class PropertyVisibilityEx
  {
    public static void FlowIntoVisibility(this IProperty<bool> property, Lifetime lifetime, UIElement element) =>
      property.ForEachValue(lifetime, (_, visible) => element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed);
  }
}
