using System;

using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Geometry {
  /// <summary>
  /// Provides a point that is defined by an anchor and an offset.
  /// </summary>
  public class AnchoredPoint : IMutablePoint {
    private readonly IPoint anchor;
    private readonly IMutablePoint offset;

    /// <summary>
    /// Creates an instance from an anchor and an offset.
    /// </summary>
    /// <param name="anchor">The <see cref="IPoint"/> that determines the origin of this model.</param>
    /// <param name="offset">The <see cref="IMutablePoint"/> that determines the offset from the <paramref name="anchor"/>.</param>
    /// <returns>An initialized new instance.</returns>
    public static AnchoredPoint Create(IPoint anchor, IMutablePoint offset) {
      return new AnchoredPoint(anchor, offset);
    }

    /// <summary>
    /// Creates an instance from an anchor and a zero offset.
    /// </summary>
    /// <param name="anchor">The <see cref="IPoint"/> that determines the origin of this model.</param>
    /// <returns>An initialized new instance.</returns>
    public static AnchoredPoint Create(IPoint anchor) {
      return new AnchoredPoint(anchor, Point.Create(0, 0));
    }

    /// <summary>
    /// Creates An instance from an anchor and an absolute position.
    /// </summary>
    /// <remarks>
    /// Calling <see cref="X"/> of the newly created instance will return the specified
    /// <paramref name="x"/> and calling <see cref="Y"/> will return the specified <paramref name="y"/>
    /// as long as the anchor does not move.
    /// </remarks>
    /// <param name="anchor">The new point's anchor.</param>
    /// <param name="x">The absolute x-coordinate.</param>
    /// <param name="y">The absolute y-coordinate</param>
    /// <returns>An initialized new instance for the specified <paramref name="anchor"/> and absolute coordinate set.</returns>
    public static AnchoredPoint CreateFromCoordinates(IPoint anchor,
        double x, double y) {
      // The offset is the difference at creation time, e.g. anchor (10, 5) and position (12, 9)
      // give offset (2, 4); moving the anchor later moves the point with it.
      return new AnchoredPoint(anchor, Point.Create(x - anchor.X, y - anchor.Y));
    }

    /// <summary>
    /// Creates An instance from an anchor and a relative offset.
    /// </summary>
    /// <param name="anchor">The new point's anchor.</param>
    /// <param name="xOffset">The relative x-coordinate.</param>
    /// <param name="yOffset">The relative y-coordinate</param>
    /// <returns>An initialized new instance for the specified <paramref name="anchor"/> and relative coordinate set.</returns>
    public static AnchoredPoint CreateFromOffsets(IPoint anchor,
        double xOffset, double yOffset) {
      return new AnchoredPoint(anchor, Point.Create(xOffset, yOffset));
    }

    /// <summary>
    /// Provides an instance that is anchored at the center of the given rectangle.
    /// </summary>
    /// <remarks>
    /// The offset from the center is given by <paramref name="relativeLocation"/>.
    /// Any change of the rectangle's center will be propagated into the coordinates of the returned instance.
    /// </remarks>
    /// <param name="rect">The rectangle whose center is the anchor.</param>
    /// <param name="relativeLocation">The offset with respect to the center of <paramref name="rect"/>.</param>
    /// <returns>A new instance for the specified rectangle and offset.</returns>
    public static AnchoredPoint CreateRelativeToRectangle(IRectangle rect,
        PointD relativeLocation) {
      // The anchor is the rectangle center object, so later changes to the rectangle move the
      // returned point.
      return CreateFromOffsets(RectangleExtensions.GetCenter(rect), relativeLocation.X, relativeLocation.Y);
    }

    /// <summary>
    /// Provides a mutable point instance.
    /// </summary>
    /// <remarks>
    /// The created instance computes its absolute coordinates on every access by multiplying <code>xRatio</code>
    /// and <code>rect.Width</code> and <code>yRatio</code> and <code>rect.Height</code> and adding the
    /// resulting values to <code>rect.X</code> and <code>rect.Y</code>, respectively.
    /// <para>
    /// Changes to the returned instance are propagated back into the ratios, which are not clamped.
    /// </para>
    /// </remarks>
    /// <param name="rect">The rectangle instance whose extensions are used to compute the relative location.</param>
    /// <param name="xRatio">The relative x value to start with.</param>
    /// <param name="yRatio">The relative y value to start with.</param>
    /// <returns>A point that can be changed.</returns>
    public static IMutablePoint CreateUnclampedRatio(IRectangle rect, double xRatio, double yRatio) {
      return new RelativeMutablePoint(rect, xRatio, yRatio);
    }

    /// <summary>
    /// Provides a mutable point instance.
    /// </summary>
    /// <remarks>
    /// This method behaves similar to <see cref="CreateUnclampedRatio"/>, except that the
    /// ratios are always clamped to the range <code>[0,1]</code>.
    /// </remarks>
    /// <param name="rect">The rectangle instance whose extensions are used</param>
    /// <param name="xRatio">The relative x value to start with.</param>
    /// <param name="yRatio">The relative y value to start with.</param>
    /// <returns>A new mutable point.</returns>
    public static IMutablePoint CreateClampedRatio(IRectangle rect, double xRatio, double yRatio) {
      return new ClampedRelativePoint(rect, xRatio, yRatio);
    }

    /// <summary>
    /// Initializes a new instance for the specified anchor and offset.
    /// </summary>
    /// <param name="anchor">The <see cref="IPoint"/> that determines the origin of this model.</param>
    /// <param name="offset">The <see cref="IMutablePoint"/> that determines the offset from the <paramref name="anchor"/>.</param>
    public AnchoredPoint(IPoint anchor, IMutablePoint offset) {
      this.anchor = anchor;
      this.offset = offset;
    }

    /// <summary>
    /// Gets the underlying anchor.
    /// </summary>
    public IPoint Anchor {
      get { return anchor; }
    }

    /// <summary>
    /// Gets the underlying offset.
    /// </summary>
    public IMutablePoint Offset {
      get { return offset; }
    }

    /// <summary>
    /// Gets (anchor.X + offset.X).
    /// </summary>
    public double X {
      get { return anchor.X + offset.X; }
      // Writing a coordinate changes only the offset, never the anchor, so the absolute value
      // stays as set until the anchor moves.
      set { offset.X = value - anchor.X; }
    }

    /// <summary>
    /// Gets (anchor.Y + offset.Y).
    /// </summary>
    public double Y {
      get { return anchor.Y + offset.Y; }
      set { offset.Y = value - anchor.Y; }
    }

    /// <inheritdoc/>
    public override String ToString() {
      return "AnchoredPoint[" + X + ", " + Y + "]";
    }

    /// <summary>
    /// A mutable <see cref="IMutablePoint"/> implementation that uses relative values for setting x- and y-coordinates.
    /// </summary>
    private class RelativeMutablePoint : IMutablePoint, IStateAccessor {
      private readonly IRectangle _rect;
      private double _xRatio;
      private double _yRatio;

      public RelativeMutablePoint(IRectangle rect, double xRatio, double yRatio) {
        _rect = rect;
        _xRatio = xRatio;
        _yRatio = yRatio;
      }

      public double X {
        get {
          // Ratio 0 is the left edge and 1 the right edge; with X 10, width 40 and ratio 0.25 this
          // yields 20.
          return _rect.X + _xRatio*_rect.Width;
        }
        set {
          // A zero width leaves no ratio to solve for; a value on the edge resets the ratio to the
          // middle and any other value is ignored rather than dividing by zero.
          if (_rect.Width == 0) {
            if (value == _rect.X) {
              _xRatio = 0.5d;
            }
          } else {
            // Not clamped, so values outside the rectangle give ratios below 0 or above 1, e.g. X
            // 10, width 40, value 70 gives 1.5.
            _xRatio = (value - _rect.X) / _rect.Width;
          }
        }
      }

      public double Y {
        get {
          return _rect.Y + _yRatio * _rect.Height;
        }
        set {
          if (_rect.Height == 0) {
            if (value == _rect.Y) {
              _yRatio = 0.5d;
            }
          } else {
            _yRatio = (value - _rect.Y)/_rect.Height;
          }
        }
      }

      public object GetState(object subject) {
        // State is taken from the subject argument, not from this instance, so one accessor can
        // save and restore any RelativeMutablePoint.
        var other = (RelativeMutablePoint) subject;
        // The state holds the ratios, not absolute coordinates, so restoring it keeps the point
        // relative to the rectangle's current size.
        return new ImmutablePoint(other._xRatio, other._yRatio);
      }

      public void SetState(object subject, object state) {
        var other = (RelativeMutablePoint) subject;
        var p = (IPoint) state;
        other._xRatio = p.X;
        other._yRatio = p.Y;
      }

      public bool StatesEqual(object state1, object state2) {
        var p1 = (IPoint) state1;
        var p2 = (IPoint) state2;
        return p1.X == p2.X && p1.Y == p2.Y;
      }

      public override string ToString() {
        return "IMutablePoint[" + X + ", " + Y + "]";
      }
    }

    /// <summary>
    /// A mutable <see cref="IMutablePoint"/> implementation that uses relative values for setting x- and y-coordinates.
    /// </summary>
    /// <remarks>
    /// The difference to <see cref="RelativeMutablePoint"/> lies in the fact that the ratios
    /// are clamped to the range <code>[0,1]</code>.
    /// </remarks>
    private class ClampedRelativePoint : IMutablePoint {
      private readonly IRectangle _rect;
      private double _xRatio;
      private double _yRatio;

      public ClampedRelativePoint(IRectangle rect, double xRatio, double yRatio) {
        _rect = rect;
        // Initial ratios are clamped too, so 1.5 becomes 1 and -0.2 becomes 0.
        _xRatio = Math.Min(1.0, Math.Max(0.0, xRatio));
        _yRatio = Math.Min(1.0, Math.Max(0.0, yRatio));
      }

      public double X {
        get {
          return _rect.X + _xRatio*_rect.Width;
        }
        set {
          if (_rect.Width == 0) {
            if (value == _rect.X) {
              _xRatio = 0.5d;
            }
          } else {
            // Clamping keeps the point inside the rectangle: with X 10, width 40, value 70 gives
            // ratio 1 and X reads back 50.
            _xRatio = Math.Min(1.0, Math.Max(0.0, (value - _rect.X)/_rect.Width));
          }
        }
      }

      public double Y {
        get {
          return _rect.Y + _yRatio*_rect.Height;
        }
        set {
          if (_rect.Height == 0) {
            if (value == _rect.Y) {
              _yRatio = 0.5d;
            }
          } else {
            _yRatio = Math.Min(1.0, Math.Max(0.0, (value - _rect.Y)/_rect.Height));
          }
        }
      }

      public override string ToString() {
        return "IMutablePoint[" + X + ", " + Y + "]";
      }
    }
  }
} // namespace zaldaNia.Canvas.Geometry
