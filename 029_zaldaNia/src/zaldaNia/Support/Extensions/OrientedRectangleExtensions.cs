using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Support.Extensions
{
  /// <summary>
  /// Provides extension methods for oriented rectangles.
  /// </summary>
  /// <exclude/>
  public static class OrientedRectangleExtensions
  {
    #region Oriented rectangle extensions

    /// <summary>
    /// Gets the up vector for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <returns></returns>
    /// <exclude/>
    public static PointD GetUpVector(this IOrientedAnchor orientedRectangle)
    {
      return new PointD(orientedRectangle.UpX, orientedRectangle.UpY);
    }

    /// <summary>
    /// Determines whether this oriented rect contains the given point, using the given epsilon tolerance.
    /// </summary>
    public static bool Contains(this IOrientedAnchor orientedRectangle, PointD point, double eps)
    {
      //inlined and optimized version (benefits from the knowledge of orthogonality and normality of the up vector)
      double dirX = orientedRectangle.UpX;
      double dirY = orientedRectangle.UpY;

      // Fast path for an unrotated rectangle. With up (0, -1) the anchor is the lower-left corner,
      // so the top edge is at AnchorY - Height.
      if (dirX == 0 && dirY == -1)
      {
        // not rotated
        return RectangleExtensions.ContainsWithMargin(orientedRectangle.AnchorX, orientedRectangle.AnchorY - orientedRectangle.Height,
            orientedRectangle.Width, orientedRectangle.Height, point.X, point.Y, eps);
      }

      double anchorX = orientedRectangle.AnchorX;
      double anchorY = orientedRectangle.AnchorY;
      double width = orientedRectangle.Width;
      double height = orientedRectangle.Height;

      // A negative width or height means an empty rectangle, which contains no point.
      if (width < 0)
      {
        return false;
      }
      if (height < 0)
      {
        return false;
      }
      point.X -= anchorX;
      point.Y -= anchorY;

      // Quick rejection: with a unit up vector, no point of the rectangle lies farther than width
      // + height from the anchor on either axis.
      double bound = width + height + eps;
      if (point.X < -bound || point.X > bound)
      {
        return false;
      }
      if (point.Y < -bound || point.Y > bound)
      {
        return false;
      }

      // free rotated
      double inversePointX = point.X * -dirY + point.Y * dirX;
      double inversePointY = point.X * dirX + point.Y * dirY;

      return RectangleExtensions.ContainsWithMargin(0, 0, width, height, inversePointX, inversePointY, eps);
    }

    /// <summary>
    /// Calculates the transformation of this oriented rectangle as a translation,
    /// counterclockwise rotation by 90 degree, and non-uniform scaling to the width (in X direction)
    /// and height (in Y direction).
    /// 
    /// This is equivalent to apply an rotation by 90 degree counterclockwise around the origin,
    /// then scale the coordinate system (uniformly for X and Y) with the width or height, respectively
    /// and then translate by the offset (AX, AY) so the upper left corner aligns.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    public static Matrix2D GetTransform(this IOrientedAnchor orientedRectangle)
    {
      var upY = orientedRectangle.UpY;
      var upX = orientedRectangle.UpX;
      var height = orientedRectangle.Height;


      // The translation anchor + height * up is the corner reached from the anchor by walking the
      // full height along the up vector.
      return new Matrix2D(-upY, upX, -upX, -upY,
          orientedRectangle.AnchorX + height*upX, orientedRectangle.AnchorY + height*upY);
    }

    /// <summary>
    /// Sets the up vector for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <param name="up"></param>
    public static void SetUpVector(this IMutableOrientedAnchor orientedRectangle, PointD up)
    {
      orientedRectangle.SetUp(up.X, up.Y);
    }

    /// <summary>
    /// Sets the <see cref="SizeD"/> for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <param name="size"></param>
    public static void SetSize(this IMutableOrientedAnchor orientedRectangle, SizeD size)
    {
      orientedRectangle.Width = size.Width;
      orientedRectangle.Height = size.Height;
    }

    /// <summary>
    /// Sets the size for this oriented rect.
    /// </summary> 
    /// <param name="orientedRectangle"></param>
    /// <param name="size"></param>
    public static void SetSize(this IMutableOrientedAnchor orientedRectangle, ISize size)
    {
      orientedRectangle.Width = size.Width;
      orientedRectangle.Height = size.Height;
    }

    /// <summary>
    /// Sets the center for this oriented rect.
    /// <para>
    /// Changes the anchor accordingly.
    /// </para>
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <param name="center"></param>
    public static void SetCenter(this IMutableOrientedAnchor orientedRectangle, PointD center)
    {
      double cx = center.X, cy = center.Y;
      double upX = orientedRectangle.UpX, upY = orientedRectangle.UpY;
      double heightHalve = orientedRectangle.Height*0.5, widthHalve = orientedRectangle.Width*0.5;

      // This inverts GetCenter, center = anchor + up * h/2 + (-upY, upX) * w/2. Example: up (0,
      // -1), width 4, height 2, center (10, 10) gives anchor (8, 11).
      orientedRectangle.AnchorX = cx - upX*heightHalve + upY*widthHalve;
      orientedRectangle.AnchorY = cy - upY*heightHalve - upX*widthHalve;
    }

    /// <summary>
    /// Sets the anchor location for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <param name="newAnchorLocation"></param>
    public static void SetAnchor(this IMutableOrientedAnchor orientedRectangle, PointD newAnchorLocation)
    {
      orientedRectangle.AnchorX = newAnchorLocation.X;
      orientedRectangle.AnchorY = newAnchorLocation.Y;
    }

    /// <summary>
    /// Gets the anchor location for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <returns></returns>
    public static PointD GetAnchorPoint(this IOrientedAnchor orientedRectangle)
    {
      return new PointD(orientedRectangle.AnchorX, orientedRectangle.AnchorY);
    }

    /// <summary>
    /// Gets the <see cref="SizeD"/> for this oriented rect.
    /// </summary>
    /// <param name="orientedRectangle"></param>
    /// <returns></returns>
    public static SizeD GetSize(this IOrientedAnchor orientedRectangle)
    {
      return new SizeD(orientedRectangle.Width, orientedRectangle.Height);
    }

    #endregion

    #region Rectangle extensions

#pragma warning disable
    /// <summary>
    /// Gets a live point that always reflects the current center of this rect.
    /// </summary>
    /// <param name="rectangle"></param>
    /// <returns></returns>
    /// <exclude/>
    public static zaldaNia.Canvas.Geometry.IPoint GetCornerProvider(this IOrientedAnchor rectangle)
    {
      // The returned point recomputes its coordinates on every read, so it follows later changes
      // to the rectangle.
      return new RectangleCornerPoint(rectangle);
    }
#pragma warning restore

    /// <summary>
    /// Calculates the position of the center coordinate of this oriented rectangle.
    /// </summary>
    /// <param name="rectangle"></param>
    /// <returns></returns>
    public static PointD GetCenter(this IOrientedAnchor rectangle)
    {
      double ax = rectangle.AnchorX;
      double ay = rectangle.AnchorY;
      double upX = rectangle.UpX;
      double upY = rectangle.UpY;
      double heightHalve = rectangle.Height*0.5, widthHalve = rectangle.Width*0.5;

      // Walk half the height along up and half the width across it, with the same formula as
      // SetCenter.
      var cx = ax + upX*heightHalve - upY*widthHalve;
      var cy = ay + upY*heightHalve + upX*widthHalve;

      return new PointD(cx, cy);
    }

    /// <summary>
    /// Calculates whether this oriented rectangle contains a given point regarding a given epsilon tolerance.
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="location"></param>
    /// <param name="eps"></param>
    /// <returns></returns>
    public static bool ContainsLocation(this IOrientedAnchor rect, PointD location, double eps)
    {
      return Contains(rect, location, eps);
    }

    /// <summary>
    /// Gets the bounds of all the corners of this oriented rectangle.
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static RectD GetBounds(this IOrientedAnchor rect)
    {
      var w = rect.Width;
      var h = rect.Height;

      // Negative sizes give RectD.Empty instead of a box spanned by inverted corners.
      if (w < 0 || h < 0)
      {
        return RectD.Empty;
      }

      var ax = rect.AnchorX;
      var ay = rect.AnchorY;
      var dirx = rect.UpX;
      var diry = rect.UpY;

      // The four corners are the anchor, the anchor + h * up, the anchor + w * (-upY, upX), and
      // both offsets added together.
      var rightX = ax + dirx*h;
      var rightY = ay + diry*h;
      var upX = ax - diry*w;
      var upY = ay + dirx*w;

      var upperRightX = ax + dirx*h - diry*w;
      var upperRightY = ay + diry*h + dirx*w;

      var minx = System.Math.Min(System.Math.Min(ax, rightX), System.Math.Min(upX, upperRightX));
      var maxx = System.Math.Max(System.Math.Max(ax, rightX), System.Math.Max(upX, upperRightX));

      var miny = System.Math.Min(System.Math.Min(ay, rightY), System.Math.Min(upY, upperRightY));
      var maxy = System.Math.Max(System.Math.Max(ay, rightY), System.Math.Max(upY, upperRightY));

      return new RectD(minx, miny, maxx - minx, maxy - miny);
    }

    private sealed class RectangleCornerPoint : zaldaNia.Canvas.Geometry.IPoint
    {
      private readonly IOrientedAnchor rectangle;

      public RectangleCornerPoint(IOrientedAnchor rectangle)
      {
        this.rectangle = rectangle;
      }

      public double X
      {
        get
        {
          // Computes the same point as GetCenter, evaluated lazily per coordinate.
          double ax = rectangle.AnchorX;
          double upX = rectangle.UpX;
          double upY = rectangle.UpY;
          double heightHalve = rectangle.Height*0.5, widthHalve = rectangle.Width*0.5;
          return ax + upX*heightHalve - upY*widthHalve;
        }
      }

      public double Y
      {
        get
        {
          double ay = rectangle.AnchorY;
          double upX = rectangle.UpX;
          double upY = rectangle.UpY;
          double heightHalve = rectangle.Height*0.5, widthHalve = rectangle.Width*0.5;
          return ay + upY*heightHalve + upX*widthHalve;
        }
      }
    }

    #endregion
  }
}
