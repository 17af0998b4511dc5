using System;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Geometry {
  /// <summary>
  /// An immutable rectangle based on the x, y, width and height values
  /// of another rectangle or of explicitly given values.
  /// </summary>
  /// <remarks>
  /// Note that this rectangle keeps no reference to the original one and thus
  /// cannot track changes to them.
  /// Because this class is immutable and thus sealed, a call to <b>Clone</b> will return this instance.
  /// </remarks>
  public sealed class ImmutableRectangle : IRectangle, ICloneable {
    private readonly double x;
    private readonly double y;
    private readonly double width;
    private readonly double height;

    /// <summary>
    /// Return a new immutable rectangle with the given x, y, width, and height values.
    /// </summary>
    /// <param name="x"> new x element of bounds. </param>
    /// <param name="y"> new y element of bounds. </param>
    /// <param name="width"> new width element of bounds. </param>
    /// <param name="height"> new height element of bounds. </param>
    /// <returns> A new immutable rectangle with the given x, y, width, and height values. </returns>
    public static IRectangle Create(double x, double y, double width, double height) {
      // Returns the interface type so callers cannot rely on the concrete immutable class.
      return new ImmutableRectangle(x, y, width, height);
    }

    /// <summary>
    /// Creates a new immutable rectangle with the current values of the given position and size.
    /// </summary>
    /// <param name="position"> position of the new rectangle. </param>
    /// <param name="size"> size of the new rectangle. </param>
    /// <returns> A new immutable rectangle with the given x, y, width, and height values. </returns>
    public static IRectangle Create(IPoint position, ISize size) {
      // Takes a snapshot of the current values; later changes to position or size are not seen.
      return new ImmutableRectangle(position.X, position.Y, size.Width, size.Height);
    }

    /// <summary>
    /// Return a new immutable rectangle with the x, y, width, and
    /// height values of the given rectangle.
    /// </summary>
    /// <param name="rect"> the bounds to copy. </param>
    public ImmutableRectangle(IRectangle rect) : this(rect.X, rect.Y, rect.Width, rect.Height) {}

    /// <summary>
    /// Return a new immutable rectangle with the given x, y, width, and height values.
    /// </summary>
    /// <param name="x"> new x element of bounds. </param>
    /// <param name="y"> new y element of bounds. </param>
    /// <param name="width"> new width element of bounds. </param>
    /// <param name="height"> new height element of bounds. </param>
    public ImmutableRectangle(double x, double y, double width, double height) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Return the x element of this rectangle.
    /// </summary>
    public double X {
      get { return x; }
    }

    /// <summary>
    /// Return the y element of this rectangle.
    /// </summary>
    public double Y {
      get { return y; }
    }

    /// <summary>
    /// Return the width element of this rectangle.
    /// </summary>
    public double Width {
      get { return width; }
    }

    /// <summary>
    /// Return the height element of this rectangle.
    /// </summary>
    public double Height {
      get { return height; }
    }

    /// <summary>
    /// This method is meaningless because this class is immutable. It will always return this instance. 
    /// </summary>
    /// <returns> this. </returns>
    public object Clone() {
      // Returning the same instance is sound only because every field is readonly and the class is
      // sealed.
      return this;
    }

    /// <returns> A <see cref="System.String"/> that represents the state of this object. </returns>
    public override string ToString() {
      return "ImmutableRectangle[" + X + ", " + Y + ", " + Width + ", " + Height + "]";
    }

    /// <summary>
    /// Creates a read-only rectangle view that always reflects the current values
    /// of the given <paramref name="point"/> and <paramref name="size"/>.
    /// </summary>
    /// <param name="point"> the point that provides the position. </param>
    /// <param name="size"> the size that provides the width and height. </param>
    /// <returns> A rectangle that delegates to the given instances. </returns>
    public static IRectangle CreateView(IPoint point, ISize size) {
      return new PositionSizeView(point, size);
    }

    /// <summary>
    /// An empty, immutable rectangle (i.e. a rectangle with a position of (0, 0) and a size of (-1,-1)).
    /// </summary>
    public static readonly IRectangle Empty = new ImmutableRectangle(0, 0, -1, -1);

    /// <summary>
    /// An immutable rectangle that represents zero insets (i.e. a rectangle with a position of (0, 0) and a size of (0,0)).
    /// </summary>
    public static readonly IRectangle ZeroInsets = new ImmutableRectangle(0, 0, 0, 0);

    /// <summary>
    /// A rectangle that represents an 'infinitely large' region.
    /// </summary>
    public static readonly IRectangle Infinite = new ImmutableRectangle(double.NegativeInfinity, double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity);

    // a special inner class that delegates all calls to some fields
    // so that we don't consume twice the memory
    private sealed class PositionSizeView : IRectangle, ICloneable {
      private readonly IPoint point;
      private readonly ISize size;

      public PositionSizeView(IPoint point, ISize size) {
        this.point = point;
        this.size = size;
      }

      /// <summary>
      /// Returns the current width of the wrapped size.
      /// </summary>
      public double Width {
        get { return size.Width; }
      }

      /// <summary>
      /// Returns the current height of the wrapped size.
      /// </summary>
      public double Height {
        get { return size.Height; }
      }

      /// <summary>
      /// Returns the current x coordinate of the wrapped point.
      /// </summary>
      public double X {
        get { return point.X; }
      }

      /// <summary>
      /// Returns the current y coordinate of the wrapped point.
      /// </summary>
      public double Y {
        get { return point.Y; }
      }
      public object Clone() {
        // Cloning detaches the view: the copy is an immutable snapshot, not another live view.
        return Create(X, Y, Width, Height);
      }

      /// <summary>
      /// Returns a <see cref="System.String"/> that represents the state of the rectangle.
      /// </summary>
      public override string ToString() {
        return "IRectangle[" + X + ", " + Y + ", " + Width + ", " + Height + "]";
      }
    }
  }
}
