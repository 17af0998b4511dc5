using System;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>A decorator that keeps its child within the screen's work area.</summary>
  public class ScreenBoundsDecorator : Decorator
  {
    protected override Size MeasureOverride(Size constraint)
    {
      var area = SystemParameters.WorkArea;
      return base.MeasureOverride(new Size(Math.Min(constraint.Width, area.Width), Math.Min(constraint.Height, area.Height)));
    }
  }
}
