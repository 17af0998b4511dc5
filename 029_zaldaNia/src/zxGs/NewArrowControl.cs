/*
 * Places one ArrowControl child as a horizontal or vertical strip running between the From and To
 * points. ArrangeOverride finds the first ArrowControl child, or creates one, and treats the line
 * as horizontal when both Y values are equal and vertical otherwise. It then sets the arrow's
 * Orientation and arranges it in a band ArrowHeadWidth thick, centred on the line. MeasureOverride
 * measures every child but reports a fixed 1×1 size.
 */
namespace zxGs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Controls;

public class NewArrowControl : Panel
{
  [Fxfb]
  public static readonly DependencyProperty FromProperty =
    DependencyProperty.Register(
      "From",
      typeof(Point),
      typeof(NewArrowControl),
      new FrameworkPropertyMetadata(
        new Point(),
        FrameworkPropertyMetadataOptions.AffectsArrange));

  public Point From
  {
    get => (Point)GetValue(FromProperty);
    set => SetValue(FromProperty, value);
  }

  [Fxfb]
  public static readonly DependencyProperty ToProperty =
    DependencyProperty.Register(
      "To",
      typeof(Point),
      typeof(NewArrowControl),
      new FrameworkPropertyMetadata(
        new Point(),
        FrameworkPropertyMetadataOptions.AffectsArrange));

  public Point To
  {
    get => (Point)GetValue(ToProperty);
    set => SetValue(ToProperty, value);
  }

  protected override Size ArrangeOverride(Size arrangeSize)
  {
    // The first ArrowControl child is used as the arrow; other children are never arranged.
    ArrowControl? ach = Children.OfType<ArrowControl>().FirstOrDefault();
    if (ach == null)
    {
      // The new arrow stays in Children, so later arrange passes find and reuse it.
      ach = new ArrowControl();
      Children.Add(ach);
    }

    double y1 = From.Y;
    double x1 = From.X;
    double y2 = To.Y;
    double x2 = To.X;

    double lineBoundsHeight;
    double lineBoundsWidth;
    double lineBoundsX;
    double lineBoundsY;

    if (y1 == y2)
    {
      // Example: From (10,50), To (90,50) and ArrowHeadWidth 10 give the rect (10,45,80,10).
      lineBoundsX = (x2 < x1 ? x2 : x1);
      lineBoundsY = y1 - ach.ArrowHeadWidth / 2;
      lineBoundsWidth = Math.Abs(x2 - x1);
      lineBoundsHeight = ach.ArrowHeadWidth;
    }
    else
    {
      // Any Y difference counts as vertical, and To.X is ignored, so the band is always centred on
      // From.X.
      lineBoundsX = x1 - ach.ArrowHeadWidth / 2;
      lineBoundsY = (y2 < y1 ? y2 : y1);
      lineBoundsWidth = ach.ArrowHeadWidth;
      lineBoundsHeight = Math.Abs(y2 - y1);
    }

    ach.Orientation = y1 == y2 ? Orientation.Horizontal : Orientation.Vertical;
    ach.Arrange(new Rect(lineBoundsX, lineBoundsY, lineBoundsWidth, lineBoundsHeight));
    return arrangeSize;
  }

  protected override Size MeasureOverride(Size availableSize)
  {
    foreach (UIElement? o in Children)
    {
      if (o is UIElement uiElement)
      {
        uiElement.Measure(availableSize);
      }
    }

    // Children's desired sizes are ignored, so the arrow can extend beyond the space the parent
    // gives this panel.
    return new Size(1, 1);
  }
}
