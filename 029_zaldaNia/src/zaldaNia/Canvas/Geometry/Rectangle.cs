using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Geometry {
  /// <summary>
  /// A mutable rectangle that is characterized by a position and a size.
  /// An instance could be considered as a container to exchange bounds, size, and position values.
  /// </summary>
  /// <remarks>
  /// Usually a reference of a Rectangle is passed around to communicate bounds values between different methods or classes.
  /// </remarks>
  public sealed class Rectangle : GeometryBase, IMovable, IOrientedAnchor, ICloneable {
    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <param name="x"> the x position. </param>
    /// <param name="y"> the y position. </param>
    /// <param name="w"> the width. </param>
    /// <param name="h"> the height. </param>
    /// <returns> A new rectangle with the given <paramref name="x"/>, <paramref name="y"/>, <paramref name="w"/>,
    /// and <paramref name="h"/> values. </returns>
    public static Rectangle Create(double x, double y, double w, double h) {
      // Builds its own point and size, so the result shares no state with any caller.
      return new Rectangle(x, y, w, h);
    }

    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <param name="position"> the new top-left position. </param>
    /// <param name="size"> the new size. </param>
    /// <returns> A new rectangle with the given <paramref name="position"/> and <paramref name="size"/>.
    /// </returns>
    public static Rectangle Create(IMutablePoint position, IMutableSize size) {
      // Shares the given instances; changing the rectangle changes them and vice versa.
      return new Rectangle(position, size);
    }

    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <param name="p1"> one position corner. </param>
    /// <param name="p2"> the other position corner. </param>
    /// <returns> A new rectangle with the given <paramref name="p1"/> and <paramref name="p2"/> values as top left and bottom right corner. </returns>
    public static Rectangle Create(IMutablePoint p1, IMutablePoint p2) {
      // The size comes from both corners; p1 itself becomes the position, so moving the rectangle
      // moves p1.
      return new Rectangle(p1, zaldaNia.Canvas.Geometry.Size.Create(p1, p2));
    }

    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <returns> A new rectangle instance with the geometry of the given rectangle. </returns>
    /// <param name="rect">Specifies the geometry of the new rectangle.</param>
    public static Rectangle Create(System.Windows.Rect rect) {
      return Create(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <returns> A new rectangle instance with new location <code>(0,0)</code> and new size <code>(-1,-1)</code>. </returns>
    public static Rectangle Create() {
      // Width and height -1 make the result Empty.
      return Create(0, 0, -1, -1);
    }

    /// <summary>
    /// Factory methods for <see cref="Rectangle"/>S.
    /// </summary>
    /// <param name="rect">A rectangle to take the new geometry from.</param>
    /// <returns> A new rectangle with the values of the given rectangle. </returns>
    public static Rectangle Create(IRectangle rect)
    {
      return Create(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Explicitly converts a system rectangle to a Rectangle instance.
    /// </summary>
    /// <param name="rect">The rectangle to convert.</param>
    /// <returns>A Rectangle instance with the geometry of the given rectangle.</returns>
    public static explicit operator Rectangle(System.Windows.Rect rect) {
      return Create(rect);
    }

    /// <summary>
    /// Explicitly converts a bounds instance to a system rectangle.
    /// </summary>
    /// <param name="rect">The Rectangle instance to convert.</param>
    /// <returns>A rectangle with the geometry of the given <see cref="Rectangle"/> instance.</returns>
    public static explicit operator System.Windows.Rect(Rectangle rect) {
      return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Explicitly converts a rectangle instance to a system size.
    /// </summary>
    /// <param name="rect">The rectangle to convert.</param>
    /// <returns>A size instance with the geometry of the given rectangle.</returns>
    public static explicit operator System.Windows.Size(Rectangle rect) {
      return new System.Windows.Size(rect.Width, rect.Height);
    }

    /// <summary>
    /// Readonly references: setters copy values into these objects instead of replacing them, so
    /// views and sharers stay linked.
    /// </summary>
    private readonly IMutablePoint position;

    private readonly IMutableSize size;

    /// <summary>
    /// Constructs a new instance with the given <paramref name="position"/> and <paramref name="size"/>.
    /// The given instances are used by reference, so the rectangle reflects changes to them and vice versa.
    /// </summary>
    /// <param name="position"> the initial position of the new instance. </param>
    /// <param name="size"> the initial size of the new instance. </param>
    public Rectangle(IMutablePoint position, IMutableSize size) {
      this.position = position;
      this.size = size;
    }

    /// <summary>
    /// Constructs a new Rectangle with the given <paramref name="x"/>, <paramref name="y"/>, <paramref name="w"/>,
    /// and <paramref name="h"/> values.
    /// </summary>
    /// <param name="x"> the new x position. </param>
    /// <param name="y"> the new y position. </param>
    /// <param name="w"> the new width. </param>
    /// <param name="h"> the new height. </param>
    public Rectangle(double x, double y, double w, double h) {
      // Fresh point and size objects, so no outside instance is affected by later changes.
      position = Point.Create(x, y);
      size = zaldaNia.Canvas.Geometry.Size.Create(w, h);
    }

    /// <summary>
    /// Constructs a new Rectangle with the given <paramref name="location"/> and <paramref name="size"/> values.
    /// </summary>
    /// <param name="location"> the new init position. </param>
    /// <param name="size"> the new init size. </param>
    public Rectangle(PointD location, SizeD size) : this(location.X, location.Y, size.Width, size.Height) {}

    /// <summary>
    /// Constructs a new empty Rectangle with location <code>(0,0)</code> and size <code>(-1,-1)</code>.
    /// </summary>
    public Rectangle() : this(0, 0, -1, -1) {}

    /// <summary>
    /// Constructs a new <see cref="Rectangle"/> by copying the values of the other instance.
    /// </summary>
    /// <param name="rect"> the instance to copy. </param>
    public Rectangle(IRectangle rect) : this(rect.X, rect.Y, rect.Width, rect.Height) {}

    /// <summary>
    /// Constructs a new Rectangle with the values of the given rectangle.
    /// </summary>
    /// <param name="rectangle"> The rectangle to copy the values from. </param>
    public Rectangle(RectD rectangle)
      : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height) { }

    /// <summary>
    /// Empty rectangles are in some sense border cases in all computations.
    /// As a result methods
    /// that calculate bounding boxes treat empty rectangles specially.
    /// </summary>
    /// <returns><code>true</code> if the width or the height of this instance is less than 0; <code>false</code> otherwise.</returns>
    public bool Empty {
      // Zero width or height is not empty; only negative values count, e.g. the default
      // (0,0,-1,-1).
      get { return size.Width < 0 || size.Height < 0; }
    }

    /// <summary>
    /// Returns a <see cref="Rectangle"/>  is by value assignment
    /// i.e. the newly created Rectangle will have a <code>position</code> and
    /// <code>size</code> equal to this instance.
    /// </summary>
    public object Clone() {
      // Copies position and size into new objects so the clone shares no state with this
      // rectangle.
      return new Rectangle((IMutablePoint) Point.Create(Position), (IMutableSize) zaldaNia.Canvas.Geometry.Size.Create(Size));
    }

    /// <returns> A <see cref="System.String"/> that represents the state of this object. </returns>
    public override string ToString() {
      return "Rectangle[" + X + ", " + Y + ", " + Width + ", " + Height + "]";
    }

    /// <summary>
    /// Sets a new position for this shape's bounds. This method does NOT change the size of the bounds, i.e. its width and height.
    /// </summary>
    /// <param name="value">The new position.</param>
    public IPoint Position {
      get { return position; }
      set
      {
        // Copies the coordinates rather than storing value, keeping the shared position object;
        // value must not be null.
        position.X = value.X;
        position.Y = value.Y;
      }
    }

    /// <summary>
    /// The size of this rectangle.
    /// </summary>
    public ISize Size {
      get { return size; }
      set
      {
        // Copies width and height into the existing size object for the same reason as Position.
        size.Width = value.Width;
        size.Height = value.Height;
      }
    }

    /// <summary>
    /// Creates a rectangle that has the x and y coordinates as the
    /// top left corner of this shape's bounds and the width and height specified as the width
    /// and height of the bounds.
    /// </summary>
    /// <returns> the content of this bounds as a new rectangle instance. </returns>
    public System.Windows.Rect ToWpfRect() {
      return new System.Windows.Rect(Position.X, Position.Y, this.Size.Width, this.Size.Height);
    }

    /// <summary>
    /// Sets the bounds of this rectangle to be specified by the given <paramref name="x"/>, <paramref name="y"/>,
    /// <paramref name="w"/> and <paramref name="h"/> values.
    /// </summary>
    /// <param name="x"> the new x value. </param>
    /// <param name="y"> the new y value. </param>
    /// <param name="w"> the new width value. </param>
    /// <param name="h"> the new height value. </param>
    public void SetBounds(double x, double y, double w, double h) {
      // Writes into the shared point and size, so anyone holding them sees the new bounds.
      position.X = x;
      position.Y = y;
      size.Width = w;
      size.Height = h;
    }

    /// <summary>
    /// Overwrites the rectangle with the <paramref name="rect"/>'s values.
    /// </summary>
    /// <param name="rect"> the rectangle to copy the values from. </param>
    public void SetBounds(IRectangle rect) {
      SetBounds(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Overwrites the rectangle with the <paramref name="rect"/>'s values.
    /// </summary>
    /// <param name="rect"> the rectangle to copy the values from. </param>
    public void SetBounds(System.Windows.Rect rect) {
      SetBounds(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Overwrites the rectangle with the <paramref name="rect"/>'s values.
    /// </summary>
    /// <param name="rect"> the rectangle to copy the values from. </param>
    public void SetBounds(Rectangle rect) {
      SetBounds(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// The width of this shape's bounds' instance.
    /// </summary>
    public double Width {
      get { return size.Width; }
      set { size.Width = value; }
    }

    /// <summary>
    /// The height of this shape's bounds' instance.
    /// </summary>
    public double Height {
      get { return size.Height; }
      set { size.Height = value; }
    }

    /// <summary>
    /// Returns the x coordinate of the top-left corner of this shape's bounds.
    /// </summary>
    public double X {
      get { return position.X; }
      set { position.X = value; }
    }

    /// <summary>
    /// Returns the y coordinate of the top-left corner of this shape's bounds.
    /// </summary>
    public double Y {
      get { return position.Y; }
      set { position.Y = value; }
    }

    /// <summary>
    /// Returns the x value of the bottom right corner of this shape's bounds, i.e. <code>x + width</code>.
    /// </summary>
    public double Right {
      get { return position.X + size.Width; }
      // Keeps X fixed and changes the width, e.g. X 10 and Right 50 gives width 40; a Right below
      // X gives a negative width, making the rectangle Empty.
      set { size.Width = value - position.X; }
    }

    /// <summary>
    /// Returns the y value of the bottom right corner of this shape's bounds, i.e. <code>y + height</code>.
    /// </summary>
    public double Bottom {
      get { return position.Y + size.Height; }
      // Keeps Y fixed and changes the height in the same way as Right.
      set { size.Height = value - position.Y; }
    }

    /// <summary>
    /// Returns the x value of the anchor point of this shape's bounds, i.e. x.
    /// </summary>
    public double AnchorX {
      get { return position.X; }
    }

    /// <summary>
    /// Returns the y value of the anchor point of this shape's bounds, i.e. <code>y + height</code>.
    /// </summary>
    public double AnchorY {
      // The anchor is the bottom-left corner, matching the up vector (0,-1) that points toward
      // smaller y.
      get { return position.Y + size.Height; }
    }

    /// <summary>
    /// The x-component of the of the up vector, defaults to <see langword="0"/>.
    /// </summary>
    public double UpX {
      get { return 0.0d; }
    }

    /// <summary>
    /// The y-component of the of the up vector, defaults to <see langword="-1"/>.
    /// </summary>
    public double UpY {
      get { return -1.0d; }
    }

    /// <summary>
    /// Moves this shape's bounds by the specified <paramref name="delta"/> and returns if it has moved.
    /// </summary>
    /// <param name="delta">The relative translation..</param>
    /// <returns>if this bounds has been moved.</returns>
    public bool Move(PointD delta) {
      // The position is always updated; the return value only reports whether the delta was
      // non-zero.
      position.X = position.X + delta.X;
      position.Y = position.Y + delta.Y;
      // Exact comparison: a tiny non-zero delta reports a move, and a NaN delta also reports true.
      return delta.X != 0 || delta.Y != 0;
    }

    /// <summary>
    /// Overwrites the content of this shape's bounds with the content of the given
    /// <paramref name="rectangle"/>.
    /// </summary>
    /// <param name="rectangle"> A rectangle to copy the values from to set this rectangle to. </param>
    public void Set(IRectangle rectangle) {
      SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Makes the rectangle cover a union of its original area as well as the <paramref name="bounds"/>.
    /// </summary>
    /// <param name="bounds"> the bounds to add to this bounds. </param>
    public void Add(IRectangle bounds) {
      // The union rules, including the handling of empty rectangles, come from
      // RectangleExtensions.Add.
      RectangleExtensions.Add(this, bounds);
    }

    /// <returns> the x-coordinate of the center of the given <paramref name="rectangle"/>. </returns>
    public static double GetCenterX(IRectangle rectangle) {
      // The center of an empty rectangle with width -1 lies half a unit left of X.
      return rectangle.X + rectangle.Width * 0.5d;
    }

    /// <returns> the y-coordinate of the center of the given <paramref name="rectangle"/>. </returns>
    public static double GetCenterY(IRectangle rectangle) {
      return rectangle.Y + rectangle.Height * 0.5d;
    }
  }
}
