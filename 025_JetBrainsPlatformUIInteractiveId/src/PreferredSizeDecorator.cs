using System;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>A decorator that asks for its preferred size for its child (no more than the room given).</summary>
  public class PreferredSizeDecorator : Decorator
  {
    public double PreferredWidth { get; set; } = double.NaN;

    public double PreferredHeight { get; set; } = double.NaN;

    protected override Size MeasureOverride(Size constraint)
    {
      var desired = base.MeasureOverride(constraint);
      return new Size(double.IsNaN(PreferredWidth) ? desired.Width : Math.Min(PreferredWidth, constraint.Width),
        double.IsNaN(PreferredHeight) ? desired.Height : Math.Min(PreferredHeight, constraint.Height));
    }
  }
}
