using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using Rectangle = System.Windows.Shapes.Rectangle;
using Shape = System.Windows.Shapes.Shape;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Helper methods for placing elements along edge segments and for converting shapes into geometry.
  /// </summary>
  internal static class ShapeRenderUtil
  {
    #region Give element a transform and bounds
    /// <summary>
    /// Applies appropriate bounds and a transform to the <paramref name="element"/>.
    /// </summary>
    /// <param name="element">The element to place.</param>
    /// <param name="anchor">The oriented bounds of the segment.</param>
    /// <param name="autoFlip">Whether to flip the element when the segment points upwards.</param>
    internal static void ApplyBoundsTransform(UIElement element, IOrientedAnchor anchor, bool autoFlip)
    {
      // An up vector of (0, -1) means an axis-aligned segment, so plain bounds are enough; the
      // anchor is the bottom-left corner, so the top is AnchorY - Height.
      if (anchor.UpY == -1)
      {
        // The segment is not rotated, so no transform is needed.
        WindowsExtensions.SetBounds(element, new Rect(anchor.AnchorX, anchor.AnchorY - anchor.Height, anchor.Width, anchor.Height));
        var currentTransform = element.RenderTransform as MatrixTransform;
        // Any transform other than an identity MatrixTransform is cleared, so an earlier rotation
        // does not linger once the segment becomes horizontal.
        if (currentTransform == null || !currentTransform.Matrix.IsIdentity)
        {
          element.RenderTransform = null;
        }
        return;
      }

      Matrix2D affineTransform;
      // A positive UpY means the segment's up direction points down the screen, so text would be
      // upside down; the element is turned 180° around its center.
      if (autoFlip && anchor.UpY > 0)
      {
        WindowsExtensions.SetBounds(element, new Rect(0, 0, anchor.Width, anchor.Height));
        // a) create an inversion around the center
        affineTransform = new Matrix2D();
        affineTransform.Translate(new PointD(-anchor.Width * 0.5, -anchor.Height * 0.5), InsertMode.Append);
        affineTransform.Scale(-1, -1, InsertMode.Append);
        affineTransform.Translate(new PointD(anchor.Width * 0.5, -anchor.Height * 0.5), InsertMode.Append);
        // b) apply the rotation of the segment
        affineTransform.Concatenate(new Matrix2D(-anchor.UpY, -anchor.UpX, anchor.UpX, -anchor.UpY, 0, 0), InsertMode.Prepend);
        // c) move to the anchor of the segment
        affineTransform.Translate(new PointD(anchor.AnchorX, anchor.AnchorY), InsertMode.Append);
      }
      else
      {
        // Bounds start at -Height so the element's bottom edge lies on the local origin, which the
        // matrix then places on the anchor.
        WindowsExtensions.SetBounds(element, new Rect(0, -anchor.Height, anchor.Width, anchor.Height));
        // Rotation built from the up vector. With up (1, 0), the offset is (Height, 0), which
        // keeps the rotated box anchored at its bottom-left corner.
        affineTransform = new Matrix2D(-anchor.UpY, -anchor.UpX, anchor.UpX, -anchor.UpY, anchor.UpX * anchor.Height, anchor.UpY * anchor.Height);
        affineTransform.Translate(new PointD(anchor.AnchorX, anchor.AnchorY + anchor.Height), InsertMode.Append);
      }

      var matrixTransform = element.RenderTransform as MatrixTransform;
      // The conversion is done once so the same matrix is used for creating, comparing and
      // assigning.
      var matrix = (Matrix) affineTransform;
      if (matrixTransform == null)
      {
        matrixTransform = new MatrixTransform() {Matrix = matrix};
        element.RenderTransform = matrixTransform;
        return;
      }

      var oldMatrix = matrixTransform.Matrix;
      // Exact equality needs no further work.
      if (oldMatrix.Equals(matrix))
      {
        return;
      }
      // Only update if the transform has really changed to avoid needless layout passes.
      if (Differ(oldMatrix.OffsetX, matrix.OffsetX) || Differ(oldMatrix.OffsetY, matrix.OffsetY)
          || Differ(oldMatrix.M11, matrix.M11) || Differ(oldMatrix.M22, matrix.M22)
          || Differ(oldMatrix.M21, matrix.M21) || Differ(oldMatrix.M12, matrix.M12))
      {
        // A frozen transform cannot be modified, so a clone is changed and assigned instead.
        if (matrixTransform.IsFrozen)
        {
          matrixTransform = matrixTransform.Clone();
        }
        matrixTransform.Matrix = matrix;
        element.RenderTransform = matrixTransform;
      }
    }

    /// <summary>
    /// Helper method to compare two doubles.
    /// Returns whether the values differ by more than a small tolerance.
    /// </summary>
    private static bool Differ(double a, double b)
    {
      // The a != b check first lets identical values, including equal infinities, count as not
      // differing without subtracting.
      return a != b && Math.Abs(a - b) > 0.001;
    }

    #endregion
    #region Shape geometry

    /// <summary>
    /// Creates a geometry path for the given shape.
    /// </summary>
    /// <param name="shape">The shape to convert.</param>
    /// <param name="segmentBounds">The bounds of the <paramref name="shape"/>.</param>
    /// <returns>
    /// A path for the <paramref name="shape" />, or <see langword="null" /> if none could be created.
    /// </returns>
    internal static GeometryPath GetShapeGeometry(Shape shape, IRectangle segmentBounds)
    {
      if (shape == null)
      {
        return null;
      }
      // A null result means either a plain stretched rectangle or a shape without usable geometry;
      // both fall back to the bounds rectangle below.
      var path = CreatePrimitiveGeometry(shape, segmentBounds);
      if (path != null)
      {
        return path;
      }
      // With zero or negative width or height, no path is produced.
      if (segmentBounds.Width > 0 && segmentBounds.Height > 0)
      {
        // The shape is arranged to the segment size before its bounds rectangle is returned as the
        // path.
        shape.Arrange(new Rect(0, 0, segmentBounds.Width, segmentBounds.Height));
        var rectanglePath = new GeometryPath();
        rectanglePath.AddRectangle(segmentBounds, false);
        return rectanglePath;
      }
      return null;
    }

    /// <summary>
    /// Creates a geometry path for stretched rectangles and ellipses, and for other shapes from their geometry.
    /// </summary>
    /// <returns>
    /// The path, or <see langword="null" /> for a stretched rectangle without rounded corners.
    /// </returns>
    internal static GeometryPath CreatePrimitiveGeometry(Shape shape, IRectangle segmentBounds)
    {
      var relativBounds = RectangleExtensions.ToRectD(segmentBounds);
      if (shape is Rectangle)
      {
        var roundedRectangle = (Rectangle) shape;
        // Only fill-stretched rectangles with no explicit size match the segment bounds; any other
        // rectangle falls through to its own geometry.
        if (roundedRectangle.Stretch == Stretch.Fill && double.IsNaN(roundedRectangle.Width) && double.IsNaN(roundedRectangle.Height))
        {
          // a plain rectangle can safely use the given bounds
          if (roundedRectangle.RadiusX < 1 && roundedRectangle.RadiusY < 1) return null;

          var segmentBoundsDrawingGeometry = new GeometryPath(16);
          var adjustedRecBounds = relativBounds;
          var w = adjustedRecBounds.Width;
          // Radii are clamped to half the side. For example, with w = 10 and RadiusX = 8, rX = 5,
          // so the two corners meet but do not overlap.
          var rX = Math.Min(w * 0.5, Math.Abs(roundedRectangle.RadiusX));
          var h = adjustedRecBounds.Height;
          var rY = Math.Min(h * 0.5, Math.Abs(roundedRectangle.RadiusY));

          // Control points are set at 0.45 of the radius from the corner, an approximation of a
          // quarter ellipse using a cubic curve.
          var rXlow = 0.45 * rX;
          var rYlow = 0.45 * rY;

          var half = relativBounds.X;
          var u = relativBounds.Y;

          // The outline runs clockwise from the upper end of the left edge, with one curve and one
          // straight line per side.
          segmentBoundsDrawingGeometry.MoveTo(half          , u + rY);
          segmentBoundsDrawingGeometry.CubicTo(half           , u + rYlow, half + rXlow        , u    , half + rX         , u);
          segmentBoundsDrawingGeometry.LineTo(half + w - rX , u);
          segmentBoundsDrawingGeometry.CubicTo(half + w - rXlow, u, half + w           , u + rYlow, half + w, u + rY);
          segmentBoundsDrawingGeometry.LineTo(half + w        , u + h - rY);
          segmentBoundsDrawingGeometry.CubicTo(half + w, u + h - rYlow, half + w - rXlow, u + h, half + w - rX, u + h);
          segmentBoundsDrawingGeometry.LineTo(half + rX       , u + h);
          segmentBoundsDrawingGeometry.CubicTo(half + rXlow   , u + h, half,            u + h - rYlow, half, u + h - rY);
          segmentBoundsDrawingGeometry.Close();
          return segmentBoundsDrawingGeometry;
        }
      }
      else if (shape is Ellipse)
      {
        var stretchingEllipse = (Ellipse) shape;
        if (stretchingEllipse.Stretch == Stretch.Fill && double.IsNaN(stretchingEllipse.Width) && double.IsNaN(stretchingEllipse.Height))
        {
          var ellipsePath = new GeometryPath(16);
          ellipsePath.AddEllipse(relativBounds, false);
          return ellipsePath;
        }
      }

      // Every other case uses the geometry of the shape itself, placed within the bounds.
      return GeometryPath.CreateFromShape(shape, relativBounds);
    }

    #endregion
  }
}
