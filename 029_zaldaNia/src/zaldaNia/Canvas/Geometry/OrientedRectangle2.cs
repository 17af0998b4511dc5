using System;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Geometry {
	/// <summary>
	/// Represents an oriented rectangle with an anchor point, a size and an up vector.
	/// </summary>
	public class OrientedRectangle2 : IMutablePoint, IMovable, IMutableOrientedAnchor, ICloneable {
		/// <summary>
		/// Anchor and size are held by reference and only mutated in place, so outside holders of
		/// these objects see every change.
		/// </summary>
		private readonly IMutablePoint anchor;
		private readonly IMutableSize size;
		private double upX;
		/// <summary>
		/// The default up vector (0, -1) points towards negative Y, which gives an Angle of zero.
		/// </summary>
		private double upY = -1;

		/// <summary>
		/// Returns a new instance of this type.
		/// </summary>
		/// <param name="x">X coordinate of the anchor point.</param>
		/// <param name="y">Y coordinate of the anchor point.</param>
		/// <param name="w">The width.</param>
		/// <param name="h">The height.</param>
		public static OrientedRectangle2 Create(double x, double y, double w, double h) {
			return new OrientedRectangle2(x, y, w, h);
		}

		/// <summary>
		/// Returns a new instance of this type.
		/// </summary>
		/// <param name="x">X coordinate of the anchor point.</param>
		/// <param name="y">Y coordinate of the anchor point.</param>
		/// <param name="w">The width.</param>
		/// <param name="h">The height.</param>
		/// <param name="upX">X coordinate of the up direction.</param>
		/// <param name="upY">Y coordinate of the up direction.</param>
		public static OrientedRectangle2 Create(double x, double y, double w, double h, double upX, double upY) {
			return new OrientedRectangle2(x, y, w, h, upX, upY);
		}

		/// <summary>
		/// Returns a new instance of this type.
		/// </summary>
		/// <param name="anchor">The anchor.</param>
		/// <param name="size">The size.</param>
		public static OrientedRectangle2 Create(IMutablePoint anchor, IMutableSize size) {
			return new OrientedRectangle2(anchor, size);
		}

		/// <summary>
		/// Converts a <see cref="System.Windows.Rect"/> to a <see cref="OrientedRectangle2"/>.
		/// </summary>
		public static OrientedRectangle2 Create(System.Windows.Rect rect) {
			// The anchor is placed at the lower-left corner: a Rect at (10, 20) of size 30 by 40
			// gets anchor (10, 60) with the default up vector.
			return Create(rect.X, rect.Y + rect.Height, rect.Width, rect.Height);
		}

		/// <summary>
		/// Returns a new instance of this type.
		/// </summary>
		public static OrientedRectangle2 Create() {
			// A negative width and height mark the rectangle as empty, see Empty.
			return Create(0d, 0, -1, -1);
		}

		/// <summary>
		/// Converts a <see cref="IRectangle"/> to a <see cref="OrientedRectangle2"/>.
		/// </summary>
		public static OrientedRectangle2 Create(IRectangle rect) {
			return Create(rect.X, rect.Y + rect.Height, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts a <see cref="IOrientedAnchor"/> to a <see cref="OrientedRectangle2"/>.
		/// </summary>
		public static OrientedRectangle2 Create(IOrientedAnchor rect) {
			return Create(rect.AnchorX, rect.AnchorY, rect.Width, rect.Height, rect.UpX, rect.UpY);
		}

		/// <summary>
		/// Converts a <see cref="System.Windows.Rect"/> to a <see cref="OrientedRectangle2"/>.
		/// </summary>
		public static explicit operator OrientedRectangle2(System.Windows.Rect rect) {
			return Create(rect);
		}

		/// <summary>
		/// Converts a <see cref="Rectangle"/> to a <see cref="OrientedRectangle2"/>.
		/// </summary>
		public static explicit operator OrientedRectangle2(Rectangle rect) {
			return Create((IRectangle)rect);
		}

		/// <summary>
		/// Creates a copy of this rectangle.
		/// </summary>
		public object Clone() {
			// Anchor and size are copied into new objects so the clone shares no mutable state
			// with this instance.
			return new OrientedRectangle2(Point.Create(Anchor), Geometry.Size.Create(Size)) { UpX = UpX, UpY = UpY };
		}

		/// <summary>
		/// Converts a <see cref="OrientedRectangle2"/> to a <see cref="System.Windows.Size"/>.
		/// </summary>
		public static explicit operator System.Windows.Size(OrientedRectangle2 rect) {
			return new System.Windows.Size(rect.Width, rect.Height);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrientedRectangle2"/> class.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="size">The size.</param>
		public OrientedRectangle2(IMutablePoint position, IMutableSize size) {
			// Both arguments are stored by reference, not copied, and are not checked for null.
			this.anchor = position;
			this.size = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrientedRectangle2"/> class.
		/// </summary>
		public OrientedRectangle2() : this(0d, 0d, -1d, -1d) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrientedRectangle2"/> class.
		/// </summary>
		/// <param name="x">X coordinate of the anchor point.</param>
		/// <param name="y">Y coordinate of the anchor point.</param>
		/// <param name="w">The width of the rectangle.</param>
		/// <param name="h">The height of the rectangle.</param>
		public OrientedRectangle2(double x, double y, double w, double h)
			: this(Point.Create(x, y), Geometry.Size.Create(w, h)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrientedRectangle2"/> class.
		/// </summary>
		/// <param name="x">X coordinate of the anchor point.</param>
		/// <param name="y">Y coordinate of the anchor point.</param>
		/// <param name="w">The width of the rectangle.</param>
		/// <param name="h">The height of the rectangle.</param>
		/// <param name="upX">The x component of the up vector.</param>
		/// <param name="upY">The y component of the up vector.</param>
		public OrientedRectangle2(double x, double y, double w, double h, double upX, double upY)
			: this(Point.Create(x, y), Geometry.Size.Create(w, h)) {
			this.upX = upX;
			// The up vector is stored as given; it is not normalized.
			this.upY = upY;
		}

		/// <summary>
		/// Indicates whether this rectangle is empty.
		/// </summary>
		/// <returns><code>true</code> if this rectangle is empty; <code>false</code> otherwise.</returns>
		public bool Empty { get { return size.Width < 0 || size.Height < 0; } }

		/// <summary>
		/// Gets or sets the anchor point of this rectangle.
		/// </summary>
		public IPoint Anchor {
			get { return anchor; }
			set {
				// The components are copied into the existing anchor, so the anchor object's
				// identity never changes.
				anchor.X = value.X;
				anchor.Y = value.Y;
			}
		}

		/// <summary>
		/// Gets or sets the width and height of the rectangle.
		/// </summary>
		public ISize Size {
			get { return size; }
			set {
				// The components are copied into the existing size object rather than replacing
				// it.
				size.Width = value.Width;
				size.Height = value.Height;
			}
		}

		/// <summary>
		/// Gets or sets the width of this rectangle.
		/// </summary>
		public double Width {
			get { return size.Width; }
			set { size.Width = value; }
		}

		/// <summary>
		/// Gets or sets the height of this rectangle.
		/// </summary>
		public double Height {
			get { return size.Height; }
			set { size.Height = value; }
		}

		/// <summary>
		/// Gets or sets the X coordinate of this rectangle's anchor point..
		/// </summary>
		public double X {
			get { return anchor.X; }
			set { anchor.X = value; }
		}

		/// <summary>
		/// Gets or sets the Y coordinate of this rectangle's anchor point..
		/// </summary>
		public double Y {
			get { return anchor.Y; }
			set { anchor.Y = value; }
		}

		/// <summary>
		/// Gets or sets the X coordinate of this rectangle's anchor point.
		/// </summary>
		public double AnchorX {
			get { return anchor.X; }
			set { anchor.X = value; }
		}

		/// <summary>
		/// Gets or sets the Y coordinate of this rectangle's anchor point.
		/// </summary>
		public double AnchorY {
			get { return anchor.Y; }
			set { anchor.Y = value; }
		}

		/// <summary>
		/// Sets the up vector of this rectangle.
		/// </summary>
		public void SetUp(double upx, double upy) {
			upX = upx;
			upY = upy;
		}

		/// <summary>
		/// Gets or sets the X component of the up vector.
		/// </summary>
		public double UpX {
			get { return upX; }
			set { upX = value; }
		}

		/// <summary>
		/// Gets or sets the Y component of the up vector.
		/// </summary>
		public double UpY {
			get { return upY; }
			set { upY = value; }
		}

		/// <summary>
		/// Gets or sets the angle of the up vector in radians.
		/// </summary>
		public double Angle {
			// Measured so that the default up (0, -1) gives 0; up (-1, 0) gives pi/2. The length
			// of the up vector does not affect the result.
			get { return System.Math.Atan2(-upX, -upY); }
			set {
				// The inverse of the getter, always yielding a unit vector: setting pi/2 gives up
				// (-1, 0), up to rounding.
				upX = -System.Math.Sin(value);
				upY = -System.Math.Cos(value);
			}
		}

		/// <summary>
		/// Translates this rectangle.
		/// </summary>
		public bool Move(PointD delta) {
			anchor.X += delta.X;
			anchor.Y += delta.Y;
			// The return value reports whether the position actually changed; a zero delta returns
			// false.
			return delta.X != 0 || delta.Y != 0;
		}

		/// <summary>
		/// Sets this rectangles anchor point, its width and height and its up vector the from given rectangle.
		/// </summary>
		public void Set(IOrientedAnchor rectangle) {
			anchor.X = rectangle.AnchorX;
			anchor.Y = rectangle.AnchorY;
			size.Width = rectangle.Width;
			size.Height = rectangle.Height;
			upX = rectangle.UpX;
			upY = rectangle.UpY;
		}
	}
}
