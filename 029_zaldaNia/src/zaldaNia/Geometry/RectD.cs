using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;
using GxoV = zxGs.GxoV;
using fxog = zxGs.fxog;
using jxy3 = zxGs.jxy3;
using qxot = zxGs.qxot;
using mxor = zxGs.mxor;
using cxou = zxGs.cxou;
using HxlH = zxGs.HxlH;
using Fxfb = zxGs.Fxfb;
using MutableRectangle = zxGs.MutableRectangle;
using PointD = zaldaNia.Geometry.PointD;
using SizeD = zaldaNia.Geometry.SizeD;
using kx5G = zxGs.kx5G;
using RectDValueSerializer = zxGs.RectDValueSerializer;

namespace zaldaNia.Geometry {
  /// <summary>
  /// An immutable rectangle with double precision coordinates.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [GraphML.GraphML(Name = "RectD")]
  [TypeConverter(typeof (kx5G))]
  [ValueSerializer(typeof(RectDValueSerializer))]
  public struct RectD : GxoV, fxog, jxy3, IEquatable<RectD> {

    private readonly double x;
    private readonly double y;
    private readonly double width;
    private readonly double height;

    /// <summary>
    /// An empty rectangle.
    /// </summary>
    [GraphML.GraphML(Name = "Empty")]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly RectD Empty = new RectD(0, 0, -1, -1);
	    
    /// <summary>
    /// A rectangle that represents infinity in each dimension.
    /// </summary>
    [GraphML.GraphML(Name="Infinite")]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static readonly RectD Infinite = new RectD(double.NegativeInfinity, double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity);
	    
    /// <summary>
    /// Gets the x-coordinate of the upper left corner.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double X {
      get { return x; }
    }
	    
    /// <summary>
    /// Gets the y-coordinate of the upper left corner.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Y {
      get { return y; }
    }
	    
    /// <summary>
    /// Gets the width of this rectangle. A negative width denotes an empty rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Width {
      get { return width; }
    }
	    
    /// <summary>
    /// Gets the height of this rectangle. A negative height denotes an empty rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Height {
      get { return height; }
    }

    /// <summary>
    /// Gets the x-coordinate of the center of the rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double CenterX {
      // Infinite width gives NaN as the centre. Zero, negative or NaN width gives x itself, so
      // empty rectangles report their origin.
      get {
        if (!double.IsInfinity(width)) {
          if (!(width > 0)) {
            return x;
          }
          return x + width*.5;
        }
        return double.NaN;
      }
    }

    /// <summary>
    /// Gets the y-coordinate of the center of the rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double CenterY {
      get {
        if (!double.IsInfinity(height)) {
          if (!(height > 0)) {
            return y;
          }
          return y + height*.5;
        }
        return double.NaN;
      }
    }

    /// <summary>
    /// Gets the center point of the rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PointD Center {
      get { return new PointD(CenterX, CenterY); }
    }
    
    /// <summary>
    /// Gets the top-left point.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public PointD TopLeft {
      get { return new PointD(x, y); }
    }

    /// <summary>
    /// Gets the top-right point.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public PointD TopRight {
      get { return new PointD(MaxX, y); }
    }
    
    /// <summary>
    /// Gets the bottom-left point.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public PointD BottomLeft {
      get { return new PointD(x, MaxY); }
    }
    
    /// <summary>
    /// Gets the bottom-right point.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public PointD BottomRight {
      get { return new PointD(MaxX, MaxY); }
    }

    /// <summary>
    /// Gets the size of this rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD Size {
      get { return new SizeD(width, height); }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectD"/> struct.
    /// </summary>
    /// <param name="x">Specifies the X - coordinate of the rect's upper left corner</param>
    ///
    /// <param name="y">Specifies the Y - coordinate of the rect's upper left corner   </param>
    ///
    /// <param name="width">Specifies the width of the rectangle.</param>
    ///
    /// <param name="height">Specifies the height of the rectangle.</param>
    ///
    public RectD(double x, double y, double width, double height) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectD"/> struct.
    /// </summary>
    /// <param name="rectangle">Specifies another rectangle to be copied into this rectangle.</param>
    public RectD([Fxfb] GxoV rectangle)
      : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectD"/> struct.
    /// </summary>
    /// <param name="rectangle">Specifies another rectangle to be copied into
    /// this rectangle.<see cref="Rect"/></param>
    public RectD(Rect rectangle): this(rectangle.X, rectangle.Y, 
      rectangle.Width, rectangle.Height) {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RectD"/> struct.
    /// </summary>
    /// <param name="rectangle">Specifies another rectangle to be copied into
    /// this rectangle.</param>
    public RectD(RectD rectangle): this(rectangle.X, rectangle.Y, 
      rectangle.Width, rectangle.Height) {
    }

    /// <summary>
    /// Returns a copy of this rectangle translated by the given point.
    /// </summary>
    /// <param name="vector">The amount to offset this rectangle by.</param>
    /// <returns>The translated rectangle.</returns>
    public RectD GetTranslated(PointD vector) {
      return new RectD(x + vector.X, y + vector.Y, width, height);
    } 

    /// <summary>
    /// Initialize a new instance of <see cref="RectD" /> with the specified top left
    /// and bottom right point.
    /// </summary>
    /// <param name="topLeft">The top left.</param>
    /// <param name="bottomRight">The bottom right.</param>
    public RectD(PointD topLeft, PointD bottomRight) {
      // The corners may be given in any order, and the coordinates are normalised so width and
      // height are never negative. For example, (5, 1) and (2, 4) give x 2, width 3.
      if (topLeft.X <= bottomRight.X) {
        x = topLeft.X;
        width = bottomRight.X - topLeft.X;
      } else {
        x = bottomRight.X;
        width = topLeft.X - bottomRight.X;
      }

      if (topLeft.Y <= bottomRight.Y) {
        y = topLeft.Y;
        height = bottomRight.Y - topLeft.Y;
      } else {
        y = bottomRight.Y;
        height = topLeft.Y - bottomRight.Y;
      }
    }
    
    /// <summary>
    /// Initialize a new instance of <see cref="RectD" /> with the specified top left
    /// point and size.
    /// </summary>
    /// <param name="topLeft">The top left.</param>
    /// <param name="size">The size.</param>
    public RectD(PointD topLeft, SizeD size) {
      x = topLeft.X;
      y = topLeft.Y;
      width = size.Width;
      height = size.Height;
    }

    /// <summary>
    /// A rectangle is considered empty if its width or its height is negative.
    /// </summary>
    [SpecialName]
    public bool IsEmptyRectangle() {
      // The test is strict: zero width or height counts as a degenerate but non-empty rectangle.
      return width < 0 || height < 0;
    }

    /// <summary>
    /// Converts this rectangle to a mutable rectangle.
    /// </summary>
    /// <returns></returns>
    [Fxfb]
    public MutableRectangle ToMutableRectangle() {
      return new MutableRectangle(
          x, 
          y, 
          width, 
          height);
    }

    /// <summary>
    /// Returns true if the rectangle is one of the finite rectangles,
    /// i.e. not empty and not infinite.
    /// </summary>
    [SpecialName]
    public bool IsFinite() {
      // Only positive infinity is checked. A width of NaN passes as finite.
      return (!IsEmptyRectangle() && (!double.IsPositiveInfinity(width) && !double.IsPositiveInfinity(height)));
    }
 
    /// <summary>
    /// Right Edge of the rectangle.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double MaxX {
      get {
        // Any infinite width is reported as a positive-infinity edge, and a non-positive width
        // collapses the edge onto x. So Infinite has MaxX +∞, and Empty has MaxX 0.
        if (!double.IsInfinity(width)) {
          if (!(width > 0)) {
            return x;
          }
          return x + width;
        }
        return double.PositiveInfinity;
      }
    }

    /// <summary>
    /// Bottom Edge of the rectangle.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double MaxY {
      get {
        if (!double.IsInfinity(height)) {
          if (!(height > 0)) {
            return y;
          }
          return y + height;
        }
        return double.PositiveInfinity;
      }
    }

    /// <summary>
    /// Left edge of the rectangle. Synonym for X.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double MinX {
      get { return x; }
    }

    /// <summary>
    /// Top edge of the rectangle. Synonym for Y.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double MinY {
      get { return y; }
    }

    private bool IsInRectangle(PointD somePoint) {
      if (width < 0 || height < 0)
        return false;
      if (somePoint.X < x || somePoint.Y < y)
        return false;
      // The edges are inclusive, so points on the boundary count as contained.
      if (somePoint.X > x + width || somePoint.Y > y + height)
        return false;
      return true;
    }

    /// <summary>
    /// Returns true if the specified point lies in this rectangle, taking the given tolerance into account.
    /// </summary>
    /// <param name="somePoint">The point to test.</param>
    /// <param name="tolerance">The allowed distance from the rectangle.</param>
    public bool Contains(PointD somePoint, double tolerance = 0) {
      // Only an exact zero tolerance uses the direct test here. Any other tolerance is passed to
      // the helper.
      if (tolerance == 0) {
        return IsInRectangle(somePoint);
      } 
      return mxor.sxoX(x, y, width, height, somePoint.X, somePoint.Y, tolerance);
    }

    /// <summary>
    /// Adds a point to a rectangle to produce the smallest rectangle
    /// that contains both.
    /// </summary>
    /// <param name="rectangle">The source rectangle</param>
    /// <param name="point">The added point</param>
    public static RectD Add(RectD rectangle, PointD point) {
      return rectangle + point;
    } 
    
    /// <summary>
    /// Add a rectangle and a non-empty rectangle to produce the union of both
    /// rectangles.
    /// </summary>
    /// <param name="firstRectangle">The source rectangle</param>
    /// <param name="secondRectangle">The added rectangle</param>
    public static RectD Add(RectD firstRectangle, RectD secondRectangle) {
      return firstRectangle+secondRectangle;
    } 
    
    /// <summary>
    /// Returns a copy of this rectangle that is bigger by the specified amount.
    /// </summary>
    /// <param name="insets">insets to add</param>
    public RectD AddInsets(InsetsD insets) {
      // Empty input is returned unchanged rather than grown. This keeps the negative size that
      // marks emptiness.
      if (width < 0 || height < 0) {
        return this;
      } 
      var left = x - insets.Left;
      var top = y - insets.Top;
      // Uses MaxX rather than x + width, so the infinite and zero-width cases follow MaxX's rules.
      var right = MaxX + insets.Right;
      var bottom = MaxY + insets.Bottom;
      return new RectD(left, top, right-left, bottom-top);
    }

    /// <summary>
    /// Returns a copy of this rectangle that is smaller by the specified amount.
    /// </summary>
    /// <param name="insets">insets to remove</param>
    public RectD RemoveInsets(InsetsD insets) {
      if (width < 0 || height < 0) {
        return this;
      }
      var left = x + insets.Left;
      var top = y + insets.Top;
      var right = MaxX - insets.Right;
      var bottom = MaxY - insets.Bottom;
      return new RectD(left, top, right-left, bottom-top);
    }

    /// <summary>
    /// Forces a rectangle to contain a specified point.
    /// </summary>
    /// <param name="rectangle">The source rectangle</param>
    /// <param name="point">The point to add to the rectangle</param>
    public static RectD operator +(RectD rectangle, PointD point) {
      // Adding a point to an empty rectangle gives a zero-size rectangle at that point, not a
      // union that includes the empty rectangle's origin.
      if (rectangle.width < 0 || rectangle.height < 0) {
        return new RectD(point.X, point.Y, 0, 0);
      } 
      var x = Math.Min(rectangle.X, point.X);
      var y = Math.Min(rectangle.Y, point.Y);
      var x2 = Math.Max(rectangle.MaxX, point.X);
      var y2 = Math.Max(rectangle.MaxY, point.Y);
      return new RectD(x, y, x2 - x, y2 - y);
    }
    
    /// <summary>
    /// Converts this rectangle to a rectangle that is bigger by the specified amount.
    /// </summary>
    /// <param name="rectangle">The source rectangle</param>
    /// <param name="inset">The insets to add.</param>
    public static RectD operator +(RectD rectangle, InsetsD inset) {
      if (rectangle.width < 0 || rectangle.height < 0) {
        return rectangle;
      } 
      var left = rectangle.X - inset.Left;
      var top = rectangle.Y - inset.Top;
      var right = rectangle.MaxX + inset.Right;
      var bottom = rectangle.MaxY + inset.Bottom;
      return new RectD(left, top, right-left, bottom-top);
    }

    /// <summary>
    /// Forces a rectangle to stretch a minimum amount to contain another rectangle.
    /// </summary>
    /// <param name="first">The source rectangle</param>
    /// <param name="second">The rectangle to add to the rectangle</param>
    public static RectD operator +(RectD first, RectD second) {
      // An empty operand acts as the identity, so Empty + r == r. If both are empty, the second is
      // returned.
      if (first.width < 0 || first.height < 0) {
        return second;
      } 
      if (second.width < 0 || second.height < 0) {
        return first;
      } 
      var x = Math.Min(first.X, second.X);
      var y = Math.Min(first.Y, second.Y);
      var x2 = Math.Max(first.MaxX, second.MaxX);
      var y2 = Math.Max(first.MaxY, second.MaxY);
      return new RectD(x, y, x2 - x, y2 - y);
    }

    /// <summary>
    /// Creates a converted copy of the specified mutable rectangle.
    /// </summary>
    /// <param name="rectangle">The mutable rectangle that shall be converted.</param>
    ///
    public static explicit operator RectD([Fxfb] MutableRectangle rectangle) {
      return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }


    /// <summary>
    /// Creates a converted copy of the specified Windows Rectangle.
    /// </summary>
    /// <param name="rectangle">The Windows rectangle that shall be converted to a 
    /// double rectangle.</param>
    ///
    public static implicit operator RectD(Rect rectangle) {
      return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Converts to windows rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <returns></returns>
    public static implicit operator Rect(RectD rectangle) {
      return rectangle.ToWindowsRect();
    }

    /// <summary>
    /// Converts to a mutable rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <returns></returns>
    public static explicit operator MutableRectangle(RectD rectangle) {
      return new MutableRectangle(rectangle.x, rectangle.y, rectangle.width, rectangle.height);
    }


    /// <summary>
    /// Equality operator that tests for equality of 
    /// the position and the size of the rectangles.
    /// </summary>
    public static bool operator ==(RectD rectangle1, RectD rectangle2) {
      // Equality compares exact doubles, so NaN coordinates never compare equal. The operator and
      // Equals behave the same.
      return rectangle1.x == rectangle2.x && rectangle1.y == rectangle2.y && rectangle1.width == rectangle2.width && rectangle1.height == rectangle2.height;
    }

    /// <summary>
    /// Inequality operator that tests for inequality of 
    /// the position and the size of the rectangles.
    /// </summary>
    public static bool operator !=(RectD rectangle1, RectD rectangle2) {
      return !(rectangle1 == rectangle2);
    }

    /// <summary>
    /// Converts this rectangle to a rectangle that is bigger 
    /// by the specified amount in all dimensions.
    /// </summary>
    /// <param name="insets">The outset value - may be negative.</param>
    public RectD Grow(double insets) {
      if (width < 0 || height < 0) {
        return this;
      }
      // Negative insets shrink the rectangle, and a large enough value makes it empty, because
      // width + 2·insets becomes negative. Empty input is returned unchanged.
      return new RectD(x - insets, y - insets, width + insets*2, height + insets*2);
    }

    /// <summary>
    /// Converts this rectangle to a rectangle that is smaller
    /// by the specified amount in all dimensions.
    /// </summary>
    /// <param name="insets">Inset value - may be negative</param>
    public RectD Shrink(double insets) {
      if (width < 0 || height < 0) {
        return this;
      }
      // For example, 10 × 6 shrunk by 4 gives width 2 and height −2, which is an empty rectangle.
      return new RectD(x + insets, y + insets, width - insets*2, height - insets*2);
    }

    /// <summary>
    /// Gets the area.
    /// </summary>
    /// <value>The area of the rectangle. 
    /// 0, if the rectangle is an empty rectangle.</value>
    public double Area {
      get { if (!IsEmptyRectangle()) { return width*height; } return 0; }
    }

    /// <summary>
    /// Tests if a rectangle intersects this one.
    /// </summary>
    /// <param name="other">Specifies the second rectangle.</param>
    /// <returns>True if the rectangles intersect, false otherwise.</returns>
    public bool Intersects(RectD other) {
      var ah = width;
      var ah2 = height;
      if (ah < 0 || ah2 < 0) {
        return false;
      }
      var bh = other.Width;
      var bh2 = other.Height;
      if (bh < 0 || bh2 < 0) {
        return false;
      }
      // An infinite but non-empty rectangle is treated as intersecting every non-empty rectangle.
      if (!(IsFinite() && other.IsFinite())) {
        return true;
      }
      var ax = other.X;
      var ay = other.Y;
      var ax2 = ax + bh;
      var ay2 = ay + bh2;
      var bx = x;
      var by = y;
      var bx2 = bx + ah;
      var by2 = by + ah2;
      // Outcode test: a zero code means this rectangle's top-left corner lies inside the other.
      // Otherwise the top-left and bottom-right codes are compared, and a shared bit means both
      // corners lie beyond the same side of the other rectangle.
      var a = mxor.zxon(ax, ay, ax2, ay2, bx, by);
      if (a == 0) {
        return true;
      }
      var b = mxor.zxon(ax, ay, ax2, ay2, bx2, by2);
      return (a & b) == 0;
    }
    
    /// <summary>
    /// Tests if the specified oriented rectangle intersects with this rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to test.</param>
    /// <param name="offset">The allowed distance from the rectangle boundaries.</param>
    public bool Intersects([Fxfb] qxot rectangle, double offset = 0) {
      if (width < 0 || height < 0)
        return false;
      var rectangleWidth = rectangle.Width;
      var rectangleHeight = rectangle.Height;
      if (rectangleWidth < 0 || rectangleHeight < 0)
        return false;
      if (!IsFinite() || double.IsPositiveInfinity(rectangle.Width) ||
          double.IsPositiveInfinity(rectangle.Height))
        return true;

      var anchorX = rectangle.AnchorX;
      var anchorY = rectangle.AnchorY;
      if (mxor.sxoX(x, y, width, height, anchorX, anchorY, offset)) {
        return true;
      }

      var upDirectionX = rectangle.UpX;
      var upDirectionY = rectangle.UpY;
      // An up vector of (0, −1) means the oriented rectangle is axis-aligned, with the anchor at
      // its bottom left, so a plain rectangle test against the grown bounds is enough.
      if (upDirectionX == 0 && upDirectionY == -1)
        return mxor.Kxom(x - offset, y - offset, width + offset + offset, height + offset + offset, anchorX, anchorY - rectangleHeight, rectangleWidth, rectangleHeight);

      // project the corners of the oriented rectangle onto the x-axis
      var rightOffsetX = -upDirectionY * rectangleWidth;
      var topLeftX = anchorX + upDirectionX * rectangleHeight;
      var topRightX = topLeftX + rightOffsetX;
      var bottomRightX = anchorX + rightOffsetX;
      var minX = x - offset;
      var extendedWidth = width + 2*offset;
      // Only the left bound of this axis is extended by the offset; the right bound is minX +
      // extendedWidth, which includes the offset on both sides.
      if (!IntersectsDistance(minX, minX + extendedWidth, anchorX, topLeftX, topRightX, bottomRightX)) {
        return false;
      }

      // project the corners of the oriented rectangle onto the y-axis
      var rightOffsetY = upDirectionX * rectangleWidth;
      var topLeftY = anchorY + upDirectionY * rectangleHeight;
      var topRightY = topLeftY + rightOffsetY;
      var bottomRightY = anchorY + rightOffsetY;
      var minY = y - offset;
      var extendedHeight = height + 2*offset;
      if (!IntersectsDistance(minY, minY + extendedHeight, anchorY, topLeftY, topRightY, bottomRightY)) {
        return false;
      }

      // project the corners of this rectangle onto the right direction of the oriented rectangle
      var deltaX = minX - anchorX;
      var deltaY = minY - anchorY;
      // Projects this rectangle's grown corners into the oriented frame. The right coordinate runs
      // from 0 to rectangleWidth, and the up coordinate runs from −rectangleHeight to 0, because
      // up points away from the anchor.
      var rightProjection1 = deltaY * upDirectionX - deltaX * upDirectionY;
      var rightProjection2 = rightProjection1 - extendedWidth * upDirectionY;
      var rightProjection3 = rightProjection1 - extendedWidth * upDirectionY + extendedHeight * upDirectionX;
      var rightProjection4 = rightProjection1 + extendedHeight * upDirectionX;
      if (!IntersectsDistance(0, rectangleWidth, rightProjection1, rightProjection2, rightProjection3, rightProjection4)) {
        return false;
      }

      // project the corners of this rectangle onto the up direction of the oriented rectangle
      var upProjection1 = -deltaX * upDirectionX - deltaY * upDirectionY;
      var upProjection2 = upProjection1 - extendedWidth * upDirectionX;
      var upProjection3 = upProjection1 - extendedWidth * upDirectionX - extendedHeight * upDirectionY;
      var upProjection4 = upProjection1 - extendedHeight * upDirectionY;
      if (!IntersectsDistance(-rectangleHeight, 0, upProjection1, upProjection2, upProjection3, upProjection4)) {
        return false;
      }
      return true;
    }
    
    /// <summary>
    /// Returns true if any of the four projected values d, e, f, g reaches into [aMin, aMax] from
    /// the side that d lies on. Each branch checks only one bound, so this is an overlap test along
    /// a single axis, with the first value choosing which bound is compared.
    /// </summary>
    static bool IntersectsDistance(double aMin, double aMax, double d, double e, double f, double g) {
      if (aMin < d) {
        if (aMax >= d)
          return true;
        if (aMax >= e) 
          return true;
        if (aMax >= f) 
          return true;
        if (aMax >= g) 
          return true;
      } else {
        if (aMin <= d) 
          return true;
        if (aMin <= e) 
          return true;
        if (aMin <= f) 
          return true;
        if (aMin <= g) 
          return true;
      }
      return false;
    } 


    /// <summary>
    /// Tests if the line intersects this rectangle.
    /// </summary>
    /// <param name="p1">The start of the line</param>
    /// <param name="p2">The end of the line</param>
    /// <returns>True if the line intersects the rectangle, false otherwise</returns>
    ///
    public bool Intersects(PointD p1, PointD p2) {
      // Infinite rectangles return false here, unlike the rectangle overloads, which return true
      // for them.
      if (IsEmptyRectangle() || !IsFinite())  {
        return false;
      } 
      var minX = x;
      var minY = y;
      var maxX = minX + width;
      var maxY = minY + height;
      var x1 = p1.X;
      var y1 = p1.Y;
      var code1 = mxor.zxon(minX, minY, maxX, maxY, x1, y1);
      if (code1 == 0) {
        return true;
      }
      var x2 = p2.X;
      var y2 = p2.Y;
      var code2 = mxor.zxon(minX, minY, maxX, maxY, x2, y2);

      if (code2 == 0) {
        return true;
      }
      // Cohen-Sutherland clipping: while the moving end lies outside, clip it onto the boundary
      // line its outcode names and recompute the code. If both codes share an outside bit the
      // segment lies wholly on one side and cannot touch the rectangle.
      while (code1 != 0) {
        if ((code1 & code2) != 0) 
          return false;
        // Bits 1 and 2 mark the left and right sides and take priority over the top and bottom
        // bits. The division cannot be by zero here, since the left or right bit is set for only
        // one end when the bit test above fails.
        if ((code1 & 3) != 0) {
          var x = minX;
          if ((code1 & 2) != 0) {
            x = maxX;
          }
          // Moves the end point along the segment to the vertical boundary. For example, from (−2,
          // 0) toward (2, 4) with minX 0, y1 becomes 0 + 2·4/4 = 2.
          y1 = y1 + (x - x1)*(y2 - y1)/(x2 - x1);
          x1 = x;
        } else {
          var y = minY;
          if ((code1 & 8) != 0) {
            y = maxY;
          }
          x1 = x1 + (y - y1)*(x2 - x1)/(y2 - y1);
          y1 = y;
        }
        code1 = mxor.zxon(minX, minY, maxX, maxY, x1, y1);
      }

      // The loop ends only when the clipped end lies inside the rectangle, so the segment touches
      // it.
      return true;
    }

    /// <summary>
    /// Test if the polyline intersects this rectangle.
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    ///
    public bool Intersects([Fxfb] IEnumerable<jxy3> points) {
      if (IsEmptyRectangle() || !IsFinite())  {
        return false;
      } 

      // A sequence with fewer than two points has no segment and yields false. Consecutive points
      // are tested as line segments.
      using (var pointEnumerator = points.GetEnumerator()) {
      if (pointEnumerator.MoveNext()) {
        var lastPoint = pointEnumerator.Current;
        while (pointEnumerator.MoveNext()) {
          var currentPoint = pointEnumerator.Current;
          if (Intersects(cxou.Ux5E(lastPoint), cxou.Ux5E(currentPoint))) {
                return true;
              }
          lastPoint = currentPoint;
        }
      }
      }
      return false;
    }
    
    /// <summary>
    /// Calculates the intersection point of the line and this rectangle, if any.
    /// </summary>
    /// <remarks>
    /// The first point has to lie inside and the last point outside of this rectangle.
    /// </remarks>
    public PointD? GetIntersection(PointD first, PointD last) {
      if (IsEmptyRectangle() || !IsFinite()) {
        return null;
      }

      var rectWidth = width;
      var maxX = x + width;
      var rectHeight = height;
      var maxY = y + height;
     
      // the last point has to lie outside of this rectangle
      if (mxor.zxon(x, y, maxX, maxY, last.X, last.Y) == 0) {
        return null;
      }

      // the first point has to lie inside of this rectangle
      if (mxor.zxon(x, y, maxX, maxY, first.X, first.Y) != 0) {
        return null;
      }

      var lastAdjustedX = last.X - first.X;
      var lastAdjustedY = last.Y - first.Y;

      // With a positive x change the exit is the top or bottom edge when the crossing parameter
      // falls in [0, 1], otherwise the right edge. A zero or negative x change is handled by the
      // else branch, which tests the left edge instead.
      if (lastAdjustedX > 0)
      {
        var horizontalLength = rectWidth;
        var denominator = -(horizontalLength * lastAdjustedY);
        if (denominator != 0)
        {
          if (lastAdjustedY > 0)
          {
            var ratio = (lastAdjustedX * (first.Y - maxY) - lastAdjustedY * (first.X - x)) / denominator;
            if (ratio >= 0 && ratio <= 1)
            {
              return new PointD(x + horizontalLength * ratio, maxY);
            }
          }
          else
          {
            var ratio = (lastAdjustedX * (first.Y - y) - lastAdjustedY * (first.X - x)) / denominator;
            if (ratio >= 0 && ratio <= 1)
            {
              return new PointD(x + horizontalLength * ratio, y);
            }
          }
        }

        var verticalLength = rectHeight;
        denominator = verticalLength * lastAdjustedX;
        if (denominator != 0)
        {
          // Once neither horizontal edge is hit, the right edge is taken without a range check on
          // the ratio, because the segment must leave the rectangle somewhere.
          var ratio = (lastAdjustedX * (first.Y - y) - lastAdjustedY * (first.X - maxX)) / denominator;
          return new PointD(maxX, y + verticalLength * ratio);
        }
      }
      else
      {
        var horizontalLength = rectWidth;
        var denominator = -(horizontalLength * lastAdjustedY);
        if (denominator != 0)
        {
          if (lastAdjustedY > 0)
          {
            var ratio = (lastAdjustedX * (first.Y - maxY) - lastAdjustedY * (first.X - x)) / denominator;
            if (ratio >= 0 && ratio <= 1)
            {
              return new PointD(x + horizontalLength * ratio, maxY);
            }
          }
          else
          {
            var ratio = (lastAdjustedX * (first.Y - y) - lastAdjustedY * (first.X - x)) / denominator;
            if (ratio >= 0 && ratio <= 1)
            {
              return new PointD(x + horizontalLength * ratio, y);
            }
          }
        }

        var verticalLength = rectHeight;
        denominator = verticalLength * lastAdjustedX;
        if (denominator != 0)
        {
          var ratio = (lastAdjustedX * (first.Y - y) - lastAdjustedY * (first.X - x)) / denominator;
          return new PointD(x, y + verticalLength * ratio);
        }
      }

      // Reached only when both denominators are zero, for example a zero-width or zero-height
      // rectangle or a segment with no direction change; the first point is then returned.
      return first;
    }

    /// <summary>
    /// Converts this instance to a <see cref="Rect"/>.
    /// </summary>
    /// <returns></returns>
    public Rect ToWindowsRect()
    {
      // Any empty RectD maps to WPF's Rect.Empty, because Rect rejects negative sizes. Converting
      // back gives Rect.Empty's values, not (0, 0, −1, −1).
      return IsEmptyRectangle() ? Rect.Empty : new Rect(x, y, width, height);
    }

    /// <returns>
    /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
    /// </returns>
    /// <summary>
    ///  Provides a string representation of this Instance.
    /// </summary>
    public override string ToString() {
      return $"RectD [X: {x}, Y: {y}, Width: {width}, Height: {height}]";
    }

    /// <summary>
    /// Returns the bounds of the transformed rectangle.
    /// </summary>
    /// <param name="transform"></param>
    /// <returns></returns>
    public RectD GetTransformed([Fxfb] HxlH transform) {
      // All four corners are transformed, because rotation or skew can move any of them to the
      // extremes. The result is the axis-aligned bounding box.
      var p1 = transform.Transform(TopLeft);
      var p2 = transform.Transform(TopRight);
      var p3 = transform.Transform(BottomLeft);
      var p4 = transform.Transform(BottomRight);
    
      var minX = Math.Min(Math.Min(p3.X, p4.X), Math.Min(p1.X, p2.X));
      var minY = Math.Min(Math.Min(p3.Y, p4.Y), Math.Min(p1.Y, p2.Y));
      var width = Math.Max(Math.Max(p3.X, p4.X), Math.Max(p1.X, p2.X))- minX;
      var height = Math.Max(Math.Max(p3.Y, p4.Y), Math.Max(p1.Y, p2.Y)) - minY;  
      return new RectD(minX, minY, width, height);
    }

    /// <summary>
    /// Returns the rectangle with given center and sizes.
    /// </summary>
    /// <param name="center"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static RectD FromCenterAndSize(PointD center, SizeD size) {
      // Non-positive sizes are not halved, so an empty size keeps x and y at the centre.
      var x = center.X - (size.Width > 0 ? size.Width*0.5 : 0);
      var y = center.Y - (size.Height > 0 ? size.Height*0.5 : 0);
      return new RectD(x, y, size.Width, size.Height);
    }

    /// <summary>
    /// Equality semantics.
    /// </summary>
    public bool Equals(RectD other) {
      return other.x == x && other.y == y && other.width == width && other.height == height;
    }

    /// <summary>
    /// Equality semantics.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }
      // Only a boxed RectD matches. A MutableRectangle with the same values is not equal.
      if (obj.GetType() != typeof (RectD)) {
        return false;
      }
      return Equals((RectD) obj);
    }
		
    /// <summary>
    /// General hashing function
    /// </summary>
    public override int GetHashCode() {
      // Shares the hash combination with MutableRectangle, so equal values hash alike in both
      // types.
      return MutableRectangle.CombineHashCodes(x, y, width, height);
    }
  }

}
