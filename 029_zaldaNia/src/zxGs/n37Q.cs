/*
 * Places a visual on an oriented label layout by setting its arrange rectangle and a render
 * matrix, and builds outline paths for WPF shapes. O37C uses Q37q for the matrix, and both treat
 * an upright layout (UpY of -1) with no view transform as the plain case. When AutoFlip is on, the
 * matrix is flipped for text that would read right to left. S37U builds its own path for a
 * stretched rounded rectangle or ellipse and otherwise defers to dxfu.OxLy; I377 falls back to a
 * path built from the size.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Geometry;

namespace zxGs
{
  internal static class n37Q
  {
    internal static void O37C([CanBeNull] BxAn context, [Fxfb] UIElement element, [Fxfb] qxot layout, bool autoFlip)
    {
      // Compared by reference, so a distinct identity transform object still counts as
      // transformed.
      bool transformed = context != null && !ReferenceEquals(context.b052, TransformFactory.Identity);
      // With up pointing to negative y, the anchor is the lower-left corner, so the top edge is
      // AnchorY - Height and no matrix is needed.
      if (!transformed && layout.UpY == -1.0)
      {
        dxTS.NxTe(element, new Rect(layout.AnchorX, layout.AnchorY - layout.Height, layout.Width, layout.Height));
        var currentTransform = element.RenderTransform as MatrixTransform;
        // A MatrixTransform that is already identity is kept; any other transform is removed.
        if (currentTransform == null || !currentTransform.Matrix.IsIdentity)
        {
          element.RenderTransform = null;
        }
        return;
      }

      // In every other case the element is arranged at the origin and placed entirely by the
      // matrix.
      dxTS.NxTe(element, new Rect(0.0, 0.0, layout.Width, layout.Height));
      HxlH transform = Q37q(context, layout, autoFlip);
      var matrixTransform = element.RenderTransform as MatrixTransform;
      Matrix matrix = (Matrix) transform;
      if (matrixTransform == null)
      {
        matrixTransform = new MatrixTransform { Matrix = matrix };
        element.RenderTransform = matrixTransform;
        return;
      }
      Matrix current = matrixTransform.Matrix;
      if (current.Equals(matrix))
      {
        return;
      }
      // The matrix is only reassigned when some component differs by more than 0.001, so rounding
      // noise leaves the existing transform alone.
      if (Differs(current.OffsetX, matrix.OffsetX)
          || Differs(current.OffsetY, matrix.OffsetY)
          || Differs(current.M11, matrix.M11)
          || Differs(current.M22, matrix.M22)
          || Differs(current.M21, matrix.M21)
          || Differs(current.M12, matrix.M12))
      {
        // A frozen WPF Freezable cannot be modified, so it is cloned before the new matrix is set.
        if (matrixTransform.IsFrozen)
        {
          matrixTransform = matrixTransform.Clone();
        }
        matrixTransform.Matrix = matrix;
        element.RenderTransform = matrixTransform;
      }
    }

    internal static HxlH Q37q([CanBeNull] BxAn context, [Fxfb] qxot layout, bool autoFlip)
    {
      // The reading direction is the up vector turned by 90 degrees: up (0,-1) gives (1,0). Under
      // a view transform, it is mapped as a vector by subtracting the transformed origin.
      PointD direction = new PointD(-layout.UpY, layout.UpX);
      bool transformed = context != null && !ReferenceEquals(context.b052, TransformFactory.Identity);
      if (transformed)
      {
        direction = (PointD) ((GeneralTransform) context.b052).Transform((Point) direction)
                    - (PointD) ((GeneralTransform) context.b052).Transform((Point) PointD.Origin);
      }
      double width = layout.Width;
      double height = layout.Height;
      double anchorX = layout.AnchorX;
      double anchorY = layout.AnchorY;
      double upY = layout.UpY;
      double upX = layout.UpX;
      if (!transformed && layout.UpY == -1.0)
      {
        return new HxlH(1.0, 0.0, 0.0, 1.0, anchorX, anchorY - height);
      }
      // Text that would read right to left is flipped: up (0,1) gives direction (-1,0), so with
      // AutoFlip this branch is taken.
      if (autoFlip && direction.X < 0.0)
      {
        return new HxlH(upY, upX, -upX, upY, anchorX - upY * width, anchorY + upX * width);
      }
      return new HxlH(-upY, -upX, upX, -upY, anchorX + upX * height, anchorY + upY * height);
    }

    /// <summary>
    /// Uses an absolute tolerance of 0.001; exact equality returns first.
    /// </summary>
    private static bool Differs(double first, double second)
    {
      if (first == second)
      {
        return false;
      }
      return Math.Abs(first - second) > 0.001;
    }

    /// <summary>
    /// Returns null for a null shape. When S37U gives no path, a NaN, zero or negative width or
    /// height also gives null.
    /// </summary>
    internal static dxfu I377(Shape shape, GxoV size)
    {
      if (shape == null)
      {
        return null;
      }
      dxfu path = S37U(shape, size);
      if (path != null)
      {
        return path;
      }
      if (!(size.Width > 0.0))
      {
        return null;
      }
      if (!(size.Height > 0.0))
      {
        return null;
      }
      shape.Arrange(new Rect(0.0, 0.0, size.Width, size.Height));
      path = new dxfu(4);
      path.VxdB(size, false);
      return path;
    }

    internal static dxfu S37U(Shape shape, GxoV bounds)
    {
      RectD rect = mxor.cxoI(bounds);
      if (shape is Rectangle)
      {
        var rectangle = (Rectangle) shape;
        // Only a rectangle stretched to fill its bounds with unset Width and Height is drawn here;
        // any other rectangle goes to dxfu.OxLy.
        if (rectangle.Stretch == Stretch.Fill && double.IsNaN(rectangle.Width) && double.IsNaN(rectangle.Height))
        {
          // Radii both below 1 give null, so I377 builds its path from the size instead.
          if (rectangle.RadiusX < 1.0 && rectangle.RadiusY < 1.0)
          {
            return null;
          }
          var path = new dxfu(16);
          double width = rect.Width;
          // Each radius is limited to half the side, and Abs accepts negative radii: width 10 with
          // RadiusX 8 gives 5.
          double radiusX = Math.Min(width * 0.5, Math.Abs(rectangle.RadiusX));
          double height = rect.Height;
          double radiusY = Math.Min(height * 0.5, Math.Abs(rectangle.RadiusY));
          // Each corner's kxd9 call gets two intermediate points lying 0.45 times the radius from
          // the corner.
          double controlX = 0.45 * radiusX;
          double controlY = 0.45 * radiusY;
          double x = rect.X;
          double y = rect.Y;
          path.Ixd0(x, y + radiusY);
          path.kxd9(x, y + controlY, x + controlX, y, x + radiusX, y);
          path.LineTo(x + width - radiusX, y);
          path.kxd9(x + width - controlX, y, x + width, y + controlY, x + width, y + radiusY);
          path.LineTo(x + width, y + height - radiusY);
          path.kxd9(x + width, y + height - controlY, x + width - controlX, y + height, x + width - radiusX, y + height);
          path.LineTo(x + radiusX, y + height);
          path.kxd9(x + controlX, y + height, x, y + height - controlY, x, y + height - radiusY);
          path.Close();
          return path;
        }
      }
      else if (shape is Ellipse)
      {
        var ellipse = (Ellipse) shape;
        if (ellipse.Stretch == Stretch.Fill && double.IsNaN(ellipse.Width) && double.IsNaN(ellipse.Height))
        {
          var path = new dxfu(13);
          path.VxLf((GxoV) rect, false);
          return path;
        }
      }
      // Any other shape or layout is left to dxfu.OxLy with the same rectangle.
      return dxfu.OxLy(shape, rect);
    }
  }
}
