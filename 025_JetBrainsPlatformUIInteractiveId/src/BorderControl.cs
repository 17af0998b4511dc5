/*
 * Renders a BeBorder model as a WPF Border around its content, drawing a mid-grey line one unit
 * wide on the sides that ShowBorders names.
 */
using System;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Wpf;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  public class BorderControl : ViewBase<BeBorder>
  {
    protected override System.Windows.UIElement OnRenderView(BeBorder automation)
    {
      var result = new System.Windows.Controls.Border
      {
        Child = new System.Windows.Controls.ContentPresenter {Content = automation.Content.Value}
      };

      // A brush is set only when some side is drawn; for None the border keeps no brush and zero
      // thickness.
      if (automation.ShowBorders != BeShowBorders.None)
      {
        result.BorderBrush = new System.Windows.Media.SolidColorBrush(
          System.Windows.Media.Color.FromArgb(255, 127, 127, 127));
      }

      switch (automation.ShowBorders)
      {
        case BeShowBorders.All:
          result.BorderThickness = new System.Windows.Thickness(1);
          break;
        case BeShowBorders.Top:
          // Thickness takes left, top, right, bottom: Top gives (0,1,0,0), and TopBottom gives
          // (0,1,0,1) so that only the horizontal edges show.
          result.BorderThickness = new System.Windows.Thickness(0, 1, 0, 0);
          break;
        case BeShowBorders.Bottom:
          result.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
          break;
        case BeShowBorders.TopBottom:
          result.BorderThickness = new System.Windows.Thickness(0, 1, 0, 1);
          break;
        case BeShowBorders.None:
          break;
        default:
          // A ShowBorders value not listed here makes rendering throw.
          throw new ArgumentOutOfRangeException();
      }

      return result;
    }
  }
}
