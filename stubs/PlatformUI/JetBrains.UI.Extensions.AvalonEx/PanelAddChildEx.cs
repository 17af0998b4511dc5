// Stand-in for the platform's helper that puts a WPF element in a panel, as the last of its children.
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Extensions.AvalonEx
{
  public static class PanelAddChildEx
  {
    public static void AddChild(this Panel panel, UIElement child) => panel.Children.Add(child);
  }
}
