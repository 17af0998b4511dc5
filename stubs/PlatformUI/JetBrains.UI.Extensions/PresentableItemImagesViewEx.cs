// Stand-in for the platform's WPF view of a presented item's images: a row of icon-sized places (the icons are not drawn
// here), each with its image's tooltip.
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.UI.Extensions
{
  public static class PresentableItemImagesViewEx
  {
    public static UIElement CreateView(this PresentableItemImageCollection images)
    {
      var panel = new StackPanel {Orientation = Orientation.Horizontal};
      foreach (var image in images)
        panel.Children.Add(new Border {Width = 16, Height = 16, ToolTip = image.ToolTip});
      return panel;
    }
  }
}
