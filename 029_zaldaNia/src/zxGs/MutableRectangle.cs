using System;
using System.Runtime.CompilerServices;
using System.Windows;
using PointD = zaldaNia.Geometry.PointD;
using SizeD = zaldaNia.Geometry.SizeD;

namespace zxGs {

  /// <summary>
  /// A mutable rectangle that consists of a location and a size.
  /// </summary>
  public sealed class MutableRectangle : cxkp, Gxh4, fxog, jxOa, jxy3, GxoV, qxot, ICloneable, IEquatable<MutableRectangle> {

    /// <summary>
    /// The references are readonly, but the objects behind them are changed in place. Location and
    /// Size return these live instances, so changes made through them show up in this rectangle.
    /// </summary>
    private readonly jxOa location;
    private readonly Gxh4 size;

    /// <summary>
    /// Converts from Rect by constructing a new rectangle
    /// from the values defining the Rect.
    /// </summary>
    public static explicit operator MutableRectangle(Rect rect)
    {
        return new MutableRectangle(rect.X, 
                        rect.Y, 
                        rect.Width, 
                        rect.Height);
    }
  
    /// <summary>
    /// Converts to Rect by constructing a new Rect
    /// from the Left, Top, Width, and Height values of rect.
    /// </summary>
    public static explicit operator Rect([Fxfb] MutableRectangle rect)
    {
      return new Rect(rect.X, 
                      rect.Y, 
                      rect.Width, 
                      rect.Height);      
    }

    /// <summary>
    /// Converts to a Size by constructing a new Size
    /// from the Width and Height values of rect.
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static explicit operator System.Windows.Size([Fxfb] MutableRectangle rect) {
      return new System.Windows.Size(rect.Width, rect.Height);
    }

    /// <summary>
	  /// Constructor.  Creates a rectangle that uses the given location
	  /// and size instances.
	  /// </summary>
	  /// <param name="location">The location of this rectangle.</param>
	  /// <param name="size">The size of this rectangle.</param>
	  public MutableRectangle([Fxfb] jxOa location, [Fxfb] Gxh4 size) {
      // The given instances are stored as they are, not copied, so the caller and this rectangle
      // share their state.
      this.location = location;
      this.size = size;
    }

    /// <summary>
    /// Constructor.  Creates a rectangle with the given location and size.
    /// </summary>
    /// <param name="x">The x coordinate of this rectangle.</param>
    /// <param name="y">The y coordinate of this rectangle</param>
    /// <param name="width">The width of this rectangle.</param>
    /// <param name="height">The height of this rectangle</param>
    public MutableRectangle(double x, double y, double width, double height) {
      location = new PxrR(x, y);
      size = new yx53(width, height);
    }

    /// <summary>
    /// Constructor.  Creates a rectangle with the given location and size.
    /// </summary>
    /// <param name="location"></param>
    /// <param name="size"></param>
    public MutableRectangle(PointD location, SizeD size) : this(location.X, location.Y, size.Width, size.Height) {
    }

    /// <summary>
    /// Creates an empty rectangle.
    /// </summary>
    public MutableRectangle() : this(0, 0, -1, -1) { }

    /// <summary>
    /// Constructor.  Creates a rectangle with information from the rectangle passed.
    /// </summary>
    /// <param name="rectangle">The rectangle whose location and size are copied.</param>
    public MutableRectangle([Fxfb] GxoV rectangle) : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height) {
    }

    /// <summary>
    /// A rectangle is considered empty if its width or its height is negative.
    /// </summary>
    [SpecialName]
    public bool IsEmpty() {
      return size.Width < 0 || size.Height < 0;
    }

    object ICloneable.Clone() {
      // New location and size objects are created so the clone does not share mutable state with
      // this rectangle.
      return new MutableRectangle(new PxrR(Location), new yx53(Size));
    }

    /// <summary>Clone method that returns an actual MutableRectangle instance</summary>
    [Fxfb]
    public MutableRectangle Clone() {
      return new MutableRectangle(new PxrR(Location), new yx53(Size));
    }

    /// <summary>
    /// Provides the string representation of this Rectangle in human readable format.
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      return "Rectangle[" + X.ToString() + ", " + Y.ToString() + ", " + Width.ToString() + ", " + Height.ToString() + "]";
    }

    /// <summary>
    /// Returns the location of this rectangle.
    /// </summary>
    [Fxfb]
    public jxy3 Location {
      get {
        return location;
      }
      // Copies the values into the existing location object rather than replacing it, which keeps
      // shared references valid.
      set {
        location.X = value.X;
        location.Y = value.Y;
      }
    }

    /// <summary>
    /// Returns the size of this rectangle.
    /// </summary>
    [Fxfb]
    public fxog Size	{
      get {
        return size;
      }
      set {
        size.Width = value.Width;
        size.Height = value.Height;
      }
    }

    /// <summary>
    /// Width of this rectangle
    /// </summary>
    public double Width {
      get {
        return size.Width;
      }
      set {
        size.Width = value;
      }
    }

    /// <summary>
    /// Height of this rectangle
    /// </summary>
    public double Height {
      get {
        return size.Height;
      }
      set {
        size.Height = value;
      }
    }

    /// <summary>
    /// X of this rectangle.
    /// </summary>
    public double X {
      get {
        return location.X;
      }
      set {
        location.X = value;
      }
    }

    /// <summary>
    ///  Y of this rectangle
    /// </summary>
    public double Y {
      get {
        return location.Y;
      }
      set {
        location.Y = value;
      }
    }

    /// <summary>
    /// The max x value of this rectangle
    /// </summary>
    public double X2 {
      get {
        if (!IsEmpty()) {
          return location.X + size.Width;
        }
        return location.X;
      }
      // Setting X2 below X makes the width negative and so empties the rectangle.
      set {
        size.Width = value - location.X;
      }
    }

    /// <summary>
    /// The max y value of this rectangle
    /// </summary>
    public double Y2 {
      get {
        if (!IsEmpty()) {
          return location.Y + size.Height;
        }
        return location.Y;
      }
      set {
        size.Height = value - location.Y;
      }
    }

    public double AnchorX {
      get { return location.X; }
      set { location.X = value; }
    }

    /// <summary>
    /// For the oriented view the anchor is the bottom-left corner, with the up vector fixed at (0,
    /// −1). For example, y 10 and height 5 give anchor y 15.
    /// </summary>
    public double AnchorY {
      get {
        if (!IsEmpty()) {
          return location.Y + size.Height;
        }
        return location.Y;
      }
      // Assumes the current height, so setting the anchor first and then the height moves the
      // bottom edge.
      set { location.Y = value - size.Height; }
    }
    public double UpX {
      get { return 0; }
    }

    public double UpY {
      get { return -1; }
    }

    /// <summary>
    /// Translates this rectangle by the specified vector.
    /// </summary>
    /// <param name="vector">the translation vector</param>
    public void Translate(PointD vector) {
      location.X += vector.X;
      location.Y += vector.Y;
    }

    /// <summary>
    /// Equality test.
    /// </summary>
    public override bool Equals(object obj) {
      return Equals(obj as MutableRectangle);
    }

    /// <summary>
    /// General hashing function.
    /// </summary>
    public override int GetHashCode() {
      // The hash depends on mutable state. Changing an instance held as a key in a hashed
      // collection makes it unreachable there.
      return CombineHashCodes(location.X, location.Y, size.Width, size.Height);
    }

    /// <summary>
    /// Equality test
    /// </summary>
    public bool Equals(MutableRectangle other) {
      if (ReferenceEquals(this, other)) {
        return true;
      }
      if (other == null) {
        return false;
      }
      if (X != other.X) {
        return false;
      }
      if (Y != other.Y) {
        return false;
      }
      if (Width != other.Width) {
        return false;
      }
      if (Height != other.Height) {
        return false;
      }
      return true;
    }

    internal static int CombineHashCodes(double locationX, double locationY, double width, double height) {
      // Multiplies by the prime 397 and XORs, so the order of the four values affects the hash.
      return ((((locationX.GetHashCode()*397) ^ locationY.GetHashCode())*397) ^ width.GetHashCode())*397 ^
             height.GetHashCode();
    }
  }
}
