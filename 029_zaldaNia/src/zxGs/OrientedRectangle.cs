/*
 * Models a rectangle that may be rotated, described by an anchor point, a width and height, and an
 * up vector (UpX, UpY) whose default (0, -1) means no rotation. Position and size live in separate
 * mutable anchor and size objects that the rectangle writes through, while the up vector is kept
 * in two fields. The static Empty value and CreateImmutable return a nested read-only variant, and
 * Equals and GetHashCode treat both variants alike, so a mutable and an immutable rectangle with
 * the same six values compare equal and hash equal.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;

namespace zxGs {
  public sealed class OrientedRectangle : jxOa, jxy3, Q3OG, qxot, fxog, Gxh4, ICloneable {
    private readonly jxOa anchor;
    private readonly Gxh4 size;
    private double upX;
    private double upY = -1.0;
    
    /// <summary>
    /// The anchor is taken at X and Y + Height: Rect(10, 20, 30, 40) gives anchor (10, 60), width
    /// 30, height 40 and up (0, -1).
    /// </summary>
    public static explicit operator OrientedRectangle(Rect rect) {
      double anchorX = rect.X;
      double anchorY = rect.Y + rect.Height;
      double width = rect.Width;
      double height = rect.Height;
      return new OrientedRectangle(anchorX, anchorY, width, height, 0.0, -1.0);
    }

    object ICloneable.Clone() {
      return this.CreateCopy();
    }

    [Fxfb]
    public OrientedRectangle CreateCopy() {
      // Builds new PxrR and yx53 instances from the current anchor and size, so the copy does not
      // share those objects with this rectangle.
      return new OrientedRectangle((jxOa)new PxrR(this.I3lt), (Gxh4)new yx53(this.Size)) {
        UpX = this.UpX,
        UpY = this.UpY
      };
    }

    /// <summary>
    /// Keeps only width and height; System.Windows.Size rejects negative values, so converting a
    /// rectangle with size -1 throws.
    /// </summary>
    public static explicit operator Size([Fxfb] OrientedRectangle rect) {
      return new Size(rect.Width, rect.Height);
    }

    public OrientedRectangle(
      [Fxfb] GxoV rectangle)
      : this(rectangle.X, rectangle.Y + rectangle.Height, rectangle.Width, rectangle.Height, 0.0, -1.0) {
    }

    public OrientedRectangle([Fxfb] qxot rectangle)
      : this(rectangle.AnchorX, rectangle.AnchorY, rectangle.Width, rectangle.Height, rectangle.UpX, rectangle.UpY) {
    }

    /// <summary>
    /// Stores the given anchor and size objects themselves, so later changes through this rectangle
    /// write into them; the up vector starts at (0, -1).
    /// </summary>
    public OrientedRectangle([Fxfb] jxOa anchor, [Fxfb] Gxh4 size) : base() {
      this.anchor = anchor;
      this.size = size;
    }

    /// <summary>
    /// Width and height of -1 make C3ln return true for a new rectangle.
    /// </summary>
    public OrientedRectangle()
      : this(0.0, 0.0, -1.0, -1.0, 0.0, -1.0) {
    }

    public OrientedRectangle(double anchorX, double anchorY, double width, double height, double upX = 0.0, double upY = -1.0)
      : this((jxOa)new PxrR(anchorX, anchorY), (Gxh4)new yx53(width, height)) {
      this.upX = upX;
      this.upY = upY;
    }

    // Members
    #region Members

    public bool C3ln() {
      // Returns true when either dimension is negative; a size of 0 by 0 gives false.
      if (!(this.size.Width < 0.0)) {
        return this.size.Height < 0.0;
      }

      return true;
    }

    [Fxfb]
    public jxy3 I3lt {
      get {
        return this.anchor;
      }
      // Copies the coordinates into the existing anchor instead of replacing it, so the anchor
      // object given at construction stays in use.
      set {
        this.anchor.X = value.X;
        this.anchor.Y = value.Y;
      }
    }

    [Fxfb]
    public fxog Size {
      get {
        return this.size;
      }
      // Copies the values into the existing size object, as the anchor setter does.
      set {
        this.size.Width = value.Width;
        this.size.Height = value.Height;
      }
    }

    public double Width {
      get {
        return this.size.Width;
      }
      set {
        this.size.Width = value;
      }
    }

    public double Height {
      get {
        return this.size.Height;
      }
      set {
        this.size.Height = value;
      }
    }

    public double X {
      get {
        return this.anchor.X;
      }
      set {
        this.anchor.X = value;
      }
    }

    public double Y {
      get {
        return this.anchor.Y;
      }
      set {
        this.anchor.Y = value;
      }
    }

    public double AnchorX {
      get {
        return this.anchor.X;
      }
      set {
        this.anchor.X = value;
      }
    }

    public double AnchorY {
      get {
        return this.anchor.Y;
      }
      set {
        this.anchor.Y = value;
      }
    }

    public void P0LQ(double upX, double upY) {
      this.upX = upX;
      this.upY = upY;
    }

    public double UpX {
      get {
        return this.upX;
      }
      set {
        this.upX = value;
      }
    }

    public double UpY {
      get {
        return this.upY;
      }
      set {
        this.upY = value;
      }
    }

    public double Angle {
      get {
        // Angle 0 matches the up vector (0, -1); the setter inverts this, so Angle = π/2 gives an
        // up vector close to (-1, 0), and reading it back gives π/2.
        return Math.Atan2(-this.upX, -this.upY);
      }
      set {
        this.upX = -Math.Sin(value);
        this.upY = -Math.Cos(value);
      }
    }

    /// <summary>
    /// Moves only the anchor; size and up vector stay.
    /// </summary>
    public void C3lX(PointD delta) {
      this.anchor.X += delta.X;
      this.anchor.Y += delta.Y;
    }

    public void M3lD([Fxfb] qxot rectangle) {
      this.anchor.X = rectangle.AnchorX;
      this.anchor.Y = rectangle.AnchorY;
      this.size.Width = rectangle.Width;
      this.size.Height = rectangle.Height;
      this.upX = rectangle.UpX;
      this.upY = rectangle.UpY;
    }

    [Fxfb]
    public static qxot CreateImmutable(
      double anchorX,
      double anchorY,
      double width,
      double height,
      double upX,
      double upY) {
      return new OrientedRectangle.ImmutableOrientedRectangle(anchorX, anchorY, width, height, upX, upY);
    }

    private static bool AreEqual(qxot a, qxot c) {
      if (!object.ReferenceEquals((object)a, (object)c)) {
        // Compares all six values with double.Equals, so NaN matches NaN; a null c gives false.
        if (c != null && a.AnchorX.Equals(c.AnchorX) && (a.Width.Equals(c.Width) && (a.Height.Equals(c.Height) && (a.AnchorY.Equals(c.AnchorY) && a.UpX.Equals(c.UpX))))) {
          return a.UpY.Equals(c.UpY);
        }

        return false;
      }

      return true;
    }

    public override bool Equals(object obj) {
      // Any other type, including other qxot implementations, is never equal.
      if (!(obj is OrientedRectangle)) {
        if (!(obj is OrientedRectangle.ImmutableOrientedRectangle)) {
          return false;
        }
      }

      return OrientedRectangle.AreEqual(this, (qxot)obj);
    }

    public override int GetHashCode() {
      // Multiplies by 397 and XORs in the next value, in the order upX, upY, Width, Height,
      // AnchorX, AnchorY, which the nested class repeats.
      return ((((this.upX.GetHashCode() * 397 ^ this.upY.GetHashCode()) * 397 ^ this.Width.GetHashCode()) * 397 ^ this.Height.GetHashCode()) * 397 ^ this.AnchorX.GetHashCode()) * 397 ^ this.AnchorY.GetHashCode();
    }

    public override string ToString() {
      return string.Format("OrientedRectangle [AnchorX: {0}, AnchorY: {1}, Width: {2}, Height: {3}, UpX: {4}, UpY: {5}]", new object[] {(object)this.AnchorX, (object)this.AnchorY, (object)this.Width, (object)this.Height, (object)this.UpX, (object)this.UpY});
    }
    #endregion

    // Fields
    #region Fields

    [Fxfb]
    public static readonly qxot Empty = new OrientedRectangle.ImmutableOrientedRectangle(0.0, 0.0, -1.0, -1.0, 0.0, -1.0);
    #endregion

    #region Nested Types

    /// <summary>
    /// Read-only variant with its six values fixed at construction; it has no setters.
    /// </summary>
    private sealed class ImmutableOrientedRectangle : qxot, fxog, ICloneable {
      private readonly double upX;
      private readonly double upY;
      private readonly double width;
      private readonly double height;
      private readonly double anchorX;
      private readonly double anchorY;

      public ImmutableOrientedRectangle(double anchorX, double anchorY, double width, double height, double upX, double upY) {
        this.anchorX = anchorX;
        this.anchorY = anchorY;
        this.width = width;
        this.height = height;
        this.upX = upX;
        this.upY = upY;
      }

      public object Clone() {
        // Returns itself, since no member can change its values.
        return (object)this;
      }

      public double AnchorX {
        get {
          return this.anchorX;
        }
      }

      public double AnchorY {
        get {
          return this.anchorY;
        }
      }

      public double UpX {
        get {
          return this.upX;
        }
      }

      public double UpY {
        get {
          return this.upY;
        }
      }

      public double Width {
        get {
          return this.width;
        }
      }

      public double Height {
        get {
          return this.height;
        }
      }

      public override bool Equals(object obj) {
        if (!(obj is OrientedRectangle)) {
          if (!(obj is OrientedRectangle.ImmutableOrientedRectangle)) {
            return false;
          }
        }

        return OrientedRectangle.AreEqual(this, (qxot)obj);
      }

      public override int GetHashCode() {
        return ((((this.upX.GetHashCode() * 397 ^ this.upY.GetHashCode()) * 397 ^ this.width.GetHashCode()) * 397 ^ this.height.GetHashCode()) * 397 ^ this.anchorX.GetHashCode()) * 397 ^ this.anchorY.GetHashCode();
      }
    }
    #endregion
  }
}
