using System;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
namespace zaldaNia.Support.Extensions {
  /// <summary>
  /// Helper methods for rectangles.
  /// </summary>
  public static class RectangleExtensions {
    #region SetCenter

    /// <summary>
    /// Moves the rectangle so that its center lies at the given point, keeping its size.
    /// </summary>
    /// <remarks>If the rectangle is empty, its location is set to the given point.</remarks>
    /// <param name="rectangle">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.GeometryBase"/> instance to move.</param>
    /// <param name="center">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> that becomes the new center.</param>
    public static void SetCenter(this GeometryBase rectangle, PointD center) {
      // A negative width or height marks an empty rectangle, so the center is undefined and the
      // point becomes the location instead.
      if (rectangle.Width < 0 || rectangle.Height < 0) {
        rectangle.SetBounds(center.X, center.Y, rectangle.Width, rectangle.Height);
        return;
      }
      double dx = rectangle.Width;
      double dy = rectangle.Height;
      // A zero width gives no offset; for example, width 10 and center X 50 put the left edge at
      // 45.
      if (dx > 0) dx = dx/2; else dx = 0;
      if (dy > 0) dy = dy/2; else dy = 0;
      rectangle.SetBounds(center.X - dx, center.Y - dy, rectangle.Width, rectangle.Height);
    }

    #endregion
    #region SetBounds overloads

    /// <summary>
    /// Convenience method to set the new bounds of the object.
    /// </summary>
    /// <param name="reshapeable">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.IRectangleSetter"/> to reshape.</param>
    /// <param name="newBounds">Specifies the new bounds of this reshapeable.</param>
    public static void SetBounds(this IRectangleSetter reshapeable, IRectangle newBounds) {
      // Copies the four values once, so later changes to newBounds do not affect the reshapeable.
      reshapeable.SetBounds(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
    }

    /// <summary>
    /// Convenience method to set the new bounds of the object.
    /// </summary>
    /// <param name="reshapeable">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.IRectangleSetter"/> to reshape.</param>
    /// <param name="newBounds">Specifies the new bounds of this reshapeable.</param>
    public static void SetBounds(this IRectangleSetter reshapeable, RectD newBounds) {
      reshapeable.SetBounds(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
    }
    #endregion

    #region GetSize

    /// <summary>
    /// Returns the width and height of the object.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle.</param>
    /// <returns>The size of the given rectangle.</returns>
    public static SizeD GetSize(this IRectangle rectangle) {
      return new SizeD(rectangle.Width, rectangle.Height);
    }
    #endregion

    #region SetSize

    /// <summary>
    /// Sets a new width and height of this rectangle keeping its current position.
    /// </summary>
    /// <param name="reshapeable">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.GeometryBase"/> to reshape.</param>
    /// <param name="newSize">Specifies the new size of the rectangle.</param>
    public static void SetSize(this GeometryBase reshapeable, SizeD newSize) {
      reshapeable.SetBounds(reshapeable.X, reshapeable.Y, newSize.Width, newSize.Height);
    }

    #endregion
    #region GetCenter overloads
    /// <exclude/>
    sealed class RectangleCenterPoint : IPoint {
      readonly IRectangle rect;
      public RectangleCenterPoint(IRectangle rect) { this.rect = rect; }
      /// <summary>
      /// Computed on every read, so the point follows the rectangle as it moves or resizes.
      /// </summary>
      public double X { get { return rect.X + rect.Width * 0.5; } }
      public double Y { get { return rect.Y + rect.Height * 0.5; } }

    }
    /// <exclude/>
    sealed class RectangleCenterHandle : IMutablePoint {
      readonly GeometryBase rect;
      public RectangleCenterHandle(GeometryBase rect) { this.rect = rect; }
      /// <summary>
      /// Setting a coordinate moves the rectangle and keeps its size; for example, width 10 and X
      /// set to 50 put the left edge at 45.
      /// </summary>
      public double X { get { return rect.X + rect.Width * 0.5; } set { rect.X = value - rect.Width * 0.5; } }
      public double Y { get { return rect.Y + rect.Height * 0.5; } set { rect.Y = value - rect.Height * 0.5; } }
    }
    /// <summary>
    /// Returns the center of the rectangle as an <see cref="T:zaldaNia.Canvas.Geometry.IPoint"/>.
    /// </summary>
    public static IPoint GetCenter(this IRectangle rectangle) {
      return new RectangleCenterPoint(rectangle);
    }
    /// <summary>
    /// Returns the center of the rectangle as an <see cref="T:zaldaNia.Canvas.Geometry.IMutablePoint"/>.
    /// </summary>
    public static IMutablePoint GetCenter(this GeometryBase rectangle) {
      return new RectangleCenterHandle(rectangle);
    }

    ///<exclude/>
    sealed class HandlePointFactory : IPoint {
      readonly byte positionIndex;

      readonly IRectangle bounds;
      public static HandlePointFactory Create(HandlePositions position, IRectangle rect) {
        // The index is laid out row by row on a 3 by 3 grid: 0 to 2 on the top row, 3 to 5 in the
        // middle and 6 to 8 on the bottom.
        byte pi = ResizeHandle2.PositionToIndex(position);
        return new HandlePointFactory(pi, rect);
      }
      HandlePointFactory(byte positionIndex, IRectangle bounds) {
        this.positionIndex = positionIndex;
        this.bounds = bounds;
      }
      public double X {
        get {
          // Column 0 (indices 0, 3, 6) is the left edge and column 2 (2, 5, 8) is the right edge;
          // any other index gives the horizontal middle.
          switch (positionIndex) {
            case 0: case 3: case 6:
              return bounds.X;
            case 2: case 5: case 8:
              return bounds.X + bounds.Width;
            default:
              return bounds.X + bounds.Width * 0.5;
          }
        }
      }
      public double Y {
        get {
          // Row 0 (indices 0 to 2) is the top edge and row 2 (6 to 8) is the bottom edge; any
          // other index gives the vertical middle.
          switch (positionIndex) {
            case 0: case 1: case 2:
              return bounds.Y;
            case 6: case 7: case 8:
              return bounds.Y + bounds.Height;
            default:
              return bounds.Y + bounds.Height * 0.5;
          }
        }
      }
    }

    /// <summary>
    /// Returns the value of a predefined point on this rectangle.
    /// </summary>
    /// <param name="rect">Specifies the rectangle.</param>
    /// <param name="position">Specifies the handle position of the point to return.</param>
    /// <returns>The coordinates of the specified point on this rectangle.</returns>
    public static IPoint GetHandle(this IRectangle rect, HandlePositions position)
    {
      // The returned point reads the bounds on each access, so it keeps tracking the rectangle
      // after it changes.
      return HandlePointFactory.Create(position, rect);
    }
    #endregion

    #region Contains overloads

    /// <summary>
    /// Checks whether the point is inside the rectangle.
    /// </summary>
    /// <param name="rect">Specifies the rectangle.</param>
    /// <param name="point">Specifies the point.</param>
    /// <returns>True, if the point is inside the given rectangle.</returns>
    public static bool Contains(this IRectangle rect, IPoint point) {
      return ContainsPoint(rect.X, rect.Y, rect.Width, rect.Height, point.X, point.Y);
    }

    /// <summary>
    /// Checks whether the point is inside the rectangle.
    /// </summary>
    /// <param name="rect">Specifies the rectangle.</param>
    /// <param name="point">Specifies the point.</param>
    /// <returns>True, if the point is inside the given rectangle.</returns>
    public static bool Contains(this IRectangle rect, PointD point) {
      return ContainsPoint(rect.X, rect.Y, rect.Width, rect.Height, point.X, point.Y);
    }
    #endregion

    #region SetToUnion

    /// <summary>
    /// Computes the union of the two rectangles.
    /// </summary>
    /// <param name="rect">The rectangle that receives the union.</param>
    /// <param name="rect1">The first rectangle.</param>
    /// <param name="rect2">The second rectangle.</param>
    /// <remarks>Rectangles with a negative width or height are ignored.</remarks>
    public static void SetToUnion(this GeometryBase rect, IRectangle rect1, IRectangle rect2) {
      var rectangle = rect;
      // When rect is null, the result goes into a new empty rectangle that is thrown away
      // afterwards.
      GeometryBase geometry = rectangle ?? Rectangle.Create(0, 0, -1, -1);
      // When the target is rect2 itself, it must not be overwritten with rect1 first, because
      // rect2's values would be lost before they are merged.
      if (geometry == rect2) {
        if (geometry.Width < 0 || geometry.Height < 0) {
          geometry.SetBounds(rect1.X, rect1.Y, rect1.Width, rect1.Height);
          return;
        }
        if (rect1.Width >= 0 && rect1.Height >= 0) {
          geometry.Add(rect1);
        }
        return;
      }
      // Starts from rect1; if rect1 is empty, the result is rect2 as is, even when rect2 is empty
      // too.
      geometry.SetBounds(rect1.X, rect1.Y, rect1.Width, rect1.Height);
      if (geometry.Width < 0 || geometry.Height < 0) {
        geometry.SetBounds(rect2.X, rect2.Y, rect2.Width, rect2.Height);
        return;
      }
      // An empty rect2 is skipped so that the union keeps only rect1.
      if (rect2.Width >= 0 && rect2.Height >= 0) {
        geometry.Add(rect2);
      }
    }
    #endregion

    #region ToRectD
    /// <summary>
    /// Converts the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> to a <see cref="T:zaldaNia.Canvas.Geometry.Structs.RectD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> to convert.</param>
    /// <returns>A <see cref="T:zaldaNia.Canvas.Geometry.Structs.RectD"/> structure equivalent to the given rectangle.</returns>
    public static RectD ToRectD(this IRectangle rectangle) {
      return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }
    #endregion

    #region Location accessors
    /// <summary>
    /// Gets the top left corner of the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> as a <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle to retrieve the location of.</param>
    /// <returns>A <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure initialized with the location of the given rectangle.</returns>
    public static PointD GetLocation(this IRectangle rectangle) {
      return new PointD(rectangle.X, rectangle.Y);
    }

    /// <summary>
    /// Gets the bottom left corner of the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> as a <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle to retrieve the bottom left corner of.</param>
    /// <returns>A <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure initialized with the bottom left corner of the given rectangle.</returns>
    public static PointD GetBottomLeft(this IRectangle rectangle) {
      return new PointD(rectangle.X, GetBottom(rectangle));
    }

    /// <summary>
    /// Gets the center of the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> as a <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle to retrieve the center of.</param>
    /// <returns>The center of the given rectangle, or its location if the rectangle has a negative width or height.</returns>
    public static PointD GetCenterPoint(this IRectangle rectangle) {
      double cWidth = rectangle.Width;
      double cHeight = rectangle.Height;
      // An empty rectangle reports its location, not a center computed from negative sizes.
      if (cWidth < 0 || cHeight < 0) return new PointD(rectangle.X, rectangle.Y);
      return new PointD(rectangle.X + cWidth*0.5, rectangle.Y + cHeight*0.5);
    }
    /// <summary>
    /// The maximum x coordinate of the rectangle.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle.</param>
    /// <returns>The right border, or the x coordinate if the width is not positive.</returns>
    public static double GetRight(this IRectangle rectangle) {
      double cWidth = rectangle.Width;
      // A zero or negative width gives back X, so an empty rectangle never reports a right edge to
      // the left of its location.
      return cWidth > 0 ? (rectangle.X + cWidth) : rectangle.X;
    }

    /// <summary>
    /// Tests to see if the rectangle is empty or not.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle.</param>
    /// <returns>True, if this rectangle's width or its height is negative.</returns>
    public static bool IsEmpty(this IRectangle rectangle) {
      return rectangle.Width < 0 || rectangle.Height < 0;
    }

    /// <summary>
    /// The maximum y coordinate of the rectangle.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle.</param>
    /// <returns>The bottom border, or the y coordinate if the height is not positive.</returns>
    public static double GetBottom(this IRectangle rectangle) {
      double cHeight = rectangle.Height;
      return cHeight > 0 ? (rectangle.Y + cHeight) : rectangle.Y;
    }

    /// <summary>
    /// Gets the top right corner of the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> as a <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle to retrieve the top right corner of.</param>
    /// <returns>A <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure initialized with the top right corner of the given rectangle.</returns>
    public static PointD GetTopRight(this IRectangle rectangle) {
      return new PointD(GetRight(rectangle), rectangle.Y);
    }

    /// <summary>
    /// Gets the bottom right corner of the given <see cref="T:zaldaNia.Canvas.Geometry.IRectangle"/> as a <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure.
    /// </summary>
    /// <param name="rectangle">Specifies the rectangle to retrieve the bottom right corner of.</param>
    /// <returns>A <see cref="T:zaldaNia.Canvas.Geometry.Structs.PointD"/> structure initialized with the bottom right corner of the given rectangle.</returns>
    public static PointD GetBottomRight(this IRectangle rectangle) {
      return new PointD(GetRight(rectangle), GetBottom(rectangle));
    }
    #endregion
    internal static bool ContainsPoint(double xbounds, double ybounds, double wbounds, double hbounds, double x, double y) {
      // The edges count as inside, and an empty rectangle contains nothing, not even its own
      // location.
      return wbounds >= 0
          && hbounds >= 0
          && x >= xbounds
          && y >= ybounds
          && x <= xbounds + wbounds
          && y <= ybounds + hbounds;
    }

    /// <summary>
    /// Checks whether the point is inside the rectangle enlarged by the given margin on each side.
    /// </summary>
    internal static bool ContainsWithMargin(double xbounds, double ybounds, double wbounds, double hbounds, double x, double y, double t) {
      if (wbounds < 0 || hbounds < 0) return false;
      // For example, margin 2 on (0,0,10,10) tests against (-2,-2,14,14).
      return ContainsPoint(xbounds - t, ybounds - t, wbounds + t + t, hbounds + t + t, x, y);
    }

    internal static bool IntersectsLine(double xbounds, double ybounds, double wbounds, double hbounds, double x1, double y1, double x2, double y2) {
      if (wbounds < 0 || hbounds < 0) return false;
      // Tests the segment from (x1,y1) to (x2,y2), in either direction, against the box
      // (xbounds,ybounds,wbounds,hbounds), as ClipLine takes them.
      var outcodesType1 = ComputeOutcode(xbounds, ybounds, xbounds + wbounds, ybounds + hbounds, x1, y1);
      // If the start point lies inside the box, the segment intersects it.
      if (outcodesType1 == 0) return true;

      var outcodesType2 = ComputeOutcode(xbounds, ybounds, xbounds + wbounds, ybounds + hbounds, x2, y2);
      // This only rules out segments whose two ends lie outside on the same side; a segment that
      // passes a corner diagonally can still return true.
      return (outcodesType1 & outcodesType2) == 0;
    }
    internal static bool ClipLine(double xbounds, double ybounds, double wbounds, double hbounds, double rectangleX1, double rectangleY1, double rectangleX2, double rectangleY2) {
      double rightbounds = xbounds + wbounds;
      double bottombounds = ybounds + hbounds;
      var outcodesType1 = ComputeOutcode(xbounds, ybounds, rightbounds, bottombounds, rectangleX1, rectangleY1);
      // If either end point is inside the box, the segment intersects it, so no clipping is
      // needed.
      if (outcodesType1 == 0) return true;
      var outcodesType2 = ComputeOutcode(xbounds, ybounds, rightbounds, bottombounds, rectangleX2, rectangleY2);
      if (outcodesType2 == 0) return true;
      // Cohen-Sutherland clipping: the first end is moved onto the box edge it lies outside of,
      // until it is inside or both ends share an outside side.
      while (outcodesType1 != 0) {
        if ((outcodesType1 & outcodesType2) != 0) return false;
        // Bits 1 and 2 mean left and right, so the end is moved to the vertical edge at the
        // slope's y. The division cannot be by zero here, because a vertical segment could not
        // have opposite x outcodes.
        if ((outcodesType1 & 3) != 0) {
          double adjacentToZero = ((outcodesType1 & 2) != 0) ? rightbounds : xbounds;
          rectangleY1 += (adjacentToZero - rectangleX1) * (rectangleY2 - rectangleY1) / (rectangleX2 - rectangleX1);
          rectangleX1 = adjacentToZero;
        } else {
          // Bits 4 and 8 mean above and below, so the end is moved to the horizontal edge.
          double adjacentToZero = ((outcodesType1 & 8) != 0) ? bottombounds : ybounds;
          rectangleX1 += (adjacentToZero - rectangleY1) * (rectangleX2 - rectangleX1) / (rectangleY2 - rectangleY1);
          rectangleY1 = adjacentToZero;
        }
        outcodesType1 = ComputeOutcode(xbounds, ybounds, rightbounds, bottombounds, rectangleX1, rectangleY1);
      }
      return true;
    }

    internal static int ComputeOutcode(double xbounds, double ybounds, double rightbounds, double bottombounds, double x, double y) {
      int outside;
      // Bit 1 means left, 2 right, 4 above (y less than the top) and 8 below; 0 means inside or on
      // the edge.
      if (x < xbounds)
        outside = 1;
      else if (x > rightbounds) outside = 2;
      else outside = 0;
      if (y < ybounds)
        outside |= 4;
      else if (y > bottombounds) outside |= 8;
      return outside;
    }

    /// <summary>
    /// Adds the specified rectangle.
    /// </summary>
    /// <param name="rect1">The rect1.</param>
    /// <param name="rect2">The rect2.</param>
    public static void Add(this GeometryBase rect1, IRectangle rect2) {
      double rect2w = rect2.Width;
      double rect2h = rect2.Height;
      // An empty rect2 leaves rect1 unchanged; an empty rect1 simply takes rect2's bounds.
      if (rect2w < 0 || rect2h < 0) return;
      double rect1w = rect1.Width, rect1h = rect1.Height;
      double rect2y = rect2.Y, rect2x = rect2.X;
      if (rect1w < 0 || rect1h < 0) rect1.SetBounds(rect2x, rect2y, rect2w, rect2h);
      else {
        double rect1x = rect1.X;
        double x = Math.Min(rect1x, rect2x);
        double rect1y = rect1.Y;
        double y = Math.Min(rect1y, rect2y);
        // These hold the right and bottom edges of the union; the size is found by subtracting the
        // new origin. For example, (0,0,10,10) plus (5,5,10,10) gives (0,0,15,15).
        double minwidth = Math.Max(rect1x + rect1w, rect2x + rect2w);
        double minheight = Math.Max(rect1y + rect1h, rect2y + rect2h);
        rect1.SetBounds(x, y, minwidth-x, minheight-y);
      }
    }

    /// <summary>
    /// Adds the specified point.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="p">The p.</param>
    public static void Add(this GeometryBase rect, IPoint p) {
      if (rect.Width < 0 || rect.Height < 0) {
        // An empty rectangle becomes a zero-size rectangle at the point, which then counts as
        // non-empty.
        rect.SetBounds(p.X, p.Y, 0, 0);
        return;
      }
      double x = Math.Min(rect.X, p.X);
      double y = Math.Min(rect.Y, p.Y);
      double minwidth = Math.Max(rect.X + rect.Width, p.X);
      double minheight = Math.Max(rect.Y + rect.Height, p.Y);
      rect.SetBounds(x, y, minwidth-x, minheight-y);
    }
    internal static bool ClipLineWithMargin(double xbounds, double ybounds, double wbounds, double hbounds, double x, double y, double w, double h, double r) {
      // The box (x,y,w,h) is widened by r on each side, and the segment from (xbounds,ybounds) to
      // (wbounds,hbounds) is clipped against it; the last two values are end coordinates, not
      // sizes.
      return ClipLine(x - r, y - r, w + r + r, h + r + r, xbounds, ybounds, wbounds, hbounds);
    }
  }
}
