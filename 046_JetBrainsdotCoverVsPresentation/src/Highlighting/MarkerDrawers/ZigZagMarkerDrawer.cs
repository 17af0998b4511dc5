/*
 * Fills a vertical zigzag band, four units wide, centred horizontally in the marker rectangle,
 * with one unit trimmed from its top and bottom. The outline is built as one closed polygon in
 * local coordinates. It walks the right edge downward section by section, then the left edge back
 * up. The drawing context is then offset, clipped and pixel-snapped to the figure rectangle before
 * the geometry is filled with the brush.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.MarkerDrawers
{
  internal static class ZigZagMarkerDrawer
  {
    private const double ZigZagWidth = 4;
    private const double LineWidth = 2.5;
    private const double SectionHeight = 8;

    public static void Draw(DrawingContext drawingContext, Brush brush, Rect rect)
    {
      // A rectangle narrower than the band gets no drawing at all.
      if (rect.Width < ZigZagWidth)
        return;

      // Example: a rect at left 10, top 0, width 11 and height 22 gives a figure at left 10 +
      // ceil(3.5) = 14, top 1, width 4 and height 20.
      var figureRect = new Rect(
        new Point(rect.Left + Math.Ceiling((rect.Width - ZigZagWidth) / 2), rect.Top + 1),
        new Size(ZigZagWidth, Math.Max(0, rect.Height - 2)));

      var points = new List<Point>();

      // A height of 20 gives ceil(2.5) = 3 sections, so the outline reaches 24 units. The count is
      // zero only when the rect is 2 units tall or less, and then nothing is drawn.
      var sectionCount = (int) Math.Ceiling(figureRect.Height / SectionHeight);
      if (sectionCount == 0)
        return;

      var offset = 0.0;

      // Right edge, going down: x alternates between 2.5 and 4 every 4 units.
      for (var i = 0; i < sectionCount; i++)
      {
        points.Add(new Point(LineWidth, offset));
        points.Add(new Point(ZigZagWidth, offset + ZigZagWidth));
        offset += SectionHeight;
      }

      points.Add(new Point(LineWidth, offset));

      // Left edge, going back up from the bottom offset (24 in the example): x alternates between
      // 0 and 1.5. The last section can run past the figure's bottom, and the clip below cuts it
      // off.
      for (var i = 0; i < sectionCount; i++)
      {
        points.Add(new Point(0, offset));
        points.Add(new Point(1.5, offset - ZigZagWidth));
        offset -= SectionHeight;
      }

      points.Add(new Point(0, 0));

      var polyLineSegment = new PolyLineSegment(points, false);
      var pathFigure = new PathFigure(points[0], new [] {polyLineSegment}, closed: true);

      var pathGeometry = new PathGeometry(new[]{pathFigure});

      // Guidelines on the figure edges snap the band to device pixels.
      var guidelineSet = new GuidelineSet(new [] { figureRect.Left, figureRect.Right }, new [] { figureRect.Top, figureRect.Bottom });
      drawingContext.PushGuidelineSet(guidelineSet);
      drawingContext.PushClip(new RectangleGeometry(figureRect));
      drawingContext.PushTransform(new TranslateTransform(figureRect.Left, figureRect.Top));
      drawingContext.DrawGeometry(brush, null, pathGeometry);
      // The pops undo the transform, clip and guideline set in reverse order of the pushes; each
      // push needs exactly one pop.
      drawingContext.Pop();
      drawingContext.Pop();
      drawingContext.Pop();
    }
  }
}
