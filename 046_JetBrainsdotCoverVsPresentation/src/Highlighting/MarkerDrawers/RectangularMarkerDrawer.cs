/*
 * Draws a solid coverage marker bar at most 3 units wide, centred horizontally in the given rect
 * and inset by 1 at top and bottom. For example, a 10×16 rect gives a 3-wide bar starting 3.5 from
 * the left, 14 tall, with negative heights clamped to 0.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.MarkerDrawers
{
  internal static class RectangularMarkerDrawer
  {
    public static void Draw(
      DrawingContext drawingContext,
      Brush brush,
      Rect rect)
    {
      double drawingWidth = Math.Min(rect.Width, 3);

      var realRect = new Rect(
        new Point(
          rect.Left + (rect.Width - drawingWidth) / 2,
          rect.Top + 1),
        new Size(drawingWidth, Math.Max(0, rect.Height - 2)));

      // Pins the bar's edges as guidelines so WPF snaps them to device pixels and the thin bar
      // stays sharp rather than blurred across two pixels.
      var guidelines = new GuidelineSet(
        new[]
        {
          realRect.Left,
          realRect.Right
        },
        new[]
        {
          realRect.Top,
          realRect.Bottom
        });

      drawingContext.PushGuidelineSet(guidelines);
      drawingContext.DrawRectangle(brush, null, realRect);
      // Pops the guideline set pushed above; each push needs a matching pop.
      drawingContext.Pop();
    }
  }
}
