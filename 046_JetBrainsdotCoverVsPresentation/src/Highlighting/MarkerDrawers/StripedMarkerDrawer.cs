/*
 * Draws a dashed vertical stripe centred in the given rect, using a pen as thick as the marker (at
 * most 3). The dash and gap lengths scale with that thickness. Compared with the solid bar, the
 * stripe is inset a little more from the top and bottom.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.MarkerDrawers
{
  internal static class StripedMarkerDrawer
  {
    public static void Draw(
      DrawingContext drawingContext,
      Brush brush,
      Rect rect)
    {
      double drawingWidth = Math.Min(rect.Width, 3);

      // WPF dash lengths are multiples of pen thickness, so with thickness 3 this gives dashes 3
      // long and gaps about 1 long.
      var dashStyle = new DashStyle(new double[] { 1, 0.333 }, 0);
      dashStyle.Freeze();
      // Flat caps on the ends and dashes keep dashes from being stretched by cap extensions, so
      // the gaps stay visible.
      var pen = new Pen
      {
        Thickness = drawingWidth,
        Brush = brush,
        StartLineCap = PenLineCap.Flat,
        EndLineCap = PenLineCap.Flat,
        DashCap = PenLineCap.Flat,
        DashStyle = dashStyle
      };
      pen.Freeze();

      double x = rect.Left + rect.Width / 2;
      // For a 16-tall rect the stripe starts 1.5 below the top and runs 12 long; heights under 4
      // clamp to a zero-length line.
      var realRect = new Rect(
        new Point(
          rect.Left + (rect.Width - drawingWidth) / 2,
          rect.Top + 1.5),
        new Size(drawingWidth, Math.Max(0, rect.Height - 4)));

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
      drawingContext.DrawLine(pen, new Point(x, realRect.Top), new Point(x, realRect.Bottom));
      drawingContext.Pop();
    }
  }
}
