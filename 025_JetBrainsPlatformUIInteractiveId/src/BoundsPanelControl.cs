/*
 * Renders a BeBoundsPanel by wrapping its content in a stretching ContentControl and limiting its
 * height and width according to BoundsType: minimum, fixed or maximum. ControlUtils.GetSize turns
 * the model's size into a width and a height, and a negative dimension leaves that axis unbounded.
 * Once the view loads, it registers itself with ControlUtils.
 */
using System;
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Wpf;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  public class BoundsPanelControl : ViewBase<BeBoundsPanel>
  {
    protected override System.Windows.UIElement OnRenderView(BeBoundsPanel automation)
    {
      // The view's DataContext becomes the model, so bindings inside it resolve against
      // BeBoundsPanel.
      DataContext = automation;
      var resultUI = new System.Windows.Controls.ContentControl()
      {
        Content = automation.Content,
        VerticalContentAlignment = VerticalAlignment.Stretch,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Focusable = false
      };

      var (width, height) = ControlUtils.GetSize(automation.Size);

      // Example: with a height of 120, Min_Size pins the control to the top and lets it grow
      // upward from 120, while Max_Size keeps the default alignment and caps the height at 120.
      if (height >= 0)
      {
        switch (automation.BoundsType)
        {
          case BeBoundsType.Min_Size:
            resultUI.VerticalAlignment = VerticalAlignment.Top;
            resultUI.MinHeight = height;
            break;

          case BeBoundsType.Fixed_Size:
            resultUI.VerticalAlignment = VerticalAlignment.Top;
            resultUI.Height = height;
          break;

          case BeBoundsType.Max_Size:
            resultUI.MaxHeight = height;
            break;

          // This is reached only for an axis with a non-negative size, so an unknown BoundsType
          // goes unnoticed when both dimensions are negative.
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      if (width >= 0)
      {
        switch (automation.BoundsType)
        {
          case BeBoundsType.Min_Size:
            resultUI.HorizontalAlignment = HorizontalAlignment.Left;
            resultUI.MinWidth = width;
            break;

          case BeBoundsType.Fixed_Size:
            resultUI.HorizontalAlignment = HorizontalAlignment.Left;
            resultUI.Width = width;
            break;

          case BeBoundsType.Max_Size:
            resultUI.MaxWidth = width;
            break;

          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      
      // Registration waits for Loaded, when the view is in the visual tree; it registers this
      // view, not the inner ContentControl.
      this.Loaded += (sender, args) => { ControlUtils.RegisterControl(this);  };
      return resultUI;
    }
  }
}
