using System;

namespace zaldaNia.Canvas.Geometry {
	using Structs;

	/// <summary>
	/// A mutable point implementation of an ordered pair of doubles in 2D space.
	/// <br />
	/// It is very similar to the immutable <see cref="ImmutablePoint"/> and provides additional
	/// convenience functions.
	/// <see cref="ImmutablePoint"/>
	/// </summary>
	public class Point : IMutablePoint, IMovable, ICloneable {

		private double x;

		private double y;

		/// <summary>
		/// Constructs a point with the given coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public static Point Create(double x, double y) {
			return new Point(x, y);
		}

		/// <summary>
		/// Creates a <see cref="IMutablePoint"/> out of two <see cref="IMutablePoint"/>s.
		/// </summary>
		/// <param name="p1">The first point. All X value calls get forwarded to this point.</param>
		/// <param name="p2">The second point. All Y value calls get fowarded to this point.</param>
		/// <returns></returns>
		public static IMutablePoint Combine(IMutablePoint p1, IMutablePoint p2) {
			return new CombinedPoint(p1, p2);
		}

		/// <summary>
		/// Constructs a point with values <c>0.0, 0.0</c>
		/// </summary>
		/// <see cref="ImmutablePoint.Origin"/>
		public static Point Create() {
			return new Point(0, 0);
		}

		/// <summary>
		/// Constructs a point with from a <see cref="System.Windows.Point"/>
		/// </summary>
		/// <param name="p"></param>
		public static Point Create(System.Windows.Point p) {
			return new Point(p.X, p.Y);
		}

		/// <summary>
		/// Constructs a point from the given point.
		/// </summary>
		/// <param name="p">The point that specifies the x and y of this point</param>
		public static Point Create(IPoint p) {
			return new Point(p.X, p.Y);
		}

		/// <summary>
		/// Constructs a zero-point.
		/// </summary>
		public Point() : this(0, 0) { }

		/// <summary>
		/// Constructs a point with the given coordinates.
		/// </summary>
		/// <param name="coordinates"></param>
		public Point(PointD coordinates) : this(coordinates.X, coordinates.Y) { }

		/// <summary>
		/// Constructs a point with the given coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public Point(double x, double y) {
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// The X value of this point.
		/// </summary>
		public double X {
			get { return x; }
			set { x = value; }
		}

		/// <summary>
		/// The Y value of this point.
		/// </summary>
		public double Y {
			get { return y; }
			set { y = value; }
		}

		/// <summary>
		/// Normalizes this point to unit length.
		/// </summary>
		public void Normalize() {
			// The actual computation is done by PointD.Normalized. How a zero-length point comes
			// out depends on that property.
			PointD p = new PointD(this).Normalized;
			Set(p.X, p.Y);
		}

		/// <summary>
		/// Returns an immutable copy of this point.
		/// </summary>
		/// <returns>copy of this point</returns>
		public IPoint ToReadOnly() {
			// ImmutablePoint.Create copies the values, so later changes to this point do not
			// affect the result.
			return ImmutablePoint.Create(this);
		}

		/// <summary>
		/// Returns an immutable instance with equal <see cref="IPoint.X"/> and <see cref="IPoint.Y"/> values as
		/// this instance. This can be used when no reference to this instance is desired.
		/// </summary>
		public IPoint ToImmutable() {
			// This point is wrapped, not copied, unless EnsureImmutable treats it otherwise. Do
			// not rely on the result keeping its values if this point is later changed.
			return ImmutablePoint.EnsureImmutable(this);
		}

		/// <summary>
		/// Sets the coordinates of this point to new values
		/// </summary>
		/// <param name="newX"></param>
		/// <param name="newY"></param>
		public void Set(double newX, double newY) {
			x = newX;
			y = newY;
		}

		/// <summary>
		/// Sets the value of this point to the coordinates of the given point
		/// </summary>
		/// <param name="point">the point from which the coordinates are taken from</param>
		public void Set(IPoint point) {
			x = point.X;
			y = point.Y;
		}

		/// <summary>
		/// Sets the value of this point to the coordinates of the given point
		/// </summary>
		/// <param name="point">the point from which the coordinates are taken from</param>
		public void Set(PointD point) {
			x = point.X;
			y = point.Y;
		}

		/// <summary>
		/// Creates a copy of this Point
		/// </summary>
		public object Clone() {
			// The fields are the two doubles only, so the shallow copy is independent.
			return MemberwiseClone();
		}

		/// <summary>
		/// String representation of this Point
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return "Point[" + X + ", " + Y + "]";
		}

		/// <summary>
		/// Converts this point to a <see cref="System.Windows.Point"/>.
		/// </summary>
		/// <returns></returns>
		public System.Windows.Point ToWpfPoint() {
			return new System.Windows.Point(X, Y);
		}

		/// <summary>
		/// Creates a copy of this Point
		/// </summary>
		public Point Copy() {
			return (Point) this.Clone();
		}

		/// <summary>
		/// Explicit cast operator from <see cref="System.Windows.Point"/> to <see cref="Point"/>.
		/// </summary>
		public static explicit operator Point(System.Windows.Point point) {
			return Point.Create(point);
		}

		/// <summary>
		/// Explicit cast operator from <see cref="Point"/> to <see cref="System.Windows.Point"/>
		/// </summary>
		public static explicit operator System.Windows.Point(Point point) {
			return new System.Windows.Point(point.X, point.Y);
		}

		/// <summary>
		/// Adds the values in <paramref name="delta"/> to this points.
		/// </summary>
		/// <param name="delta">the deltas</param>
		/// <returns>false if both delta values are zero</returns>
		public bool Move(PointD delta) {
			x += delta.X;
			y += delta.Y;
			// The deltas are added even when the method returns false. False only tells the caller
			// that nothing moved.
			return delta.X != 0 || delta.Y != 0;
		}

		/// <summary>
		/// Returns an IMutablePoint instance that reads its coordinates from the given <paramref name="getter"/>
		/// and writes them to the given <paramref name="setter"/>.
		/// </summary>
		/// <param name="getter"></param>
		/// <param name="setter"></param>
		public static IMutablePoint CreateFromAccessors(IPoint getter, IPositionSettable setter) {
			return new AccessorPoint(getter, setter);
		}

		/// <summary>
		/// X is read from and written to p1 only, and Y is read from and written to p2 only.
		/// Passing the same point twice gives an ordinary view of that point.
		/// </summary>
		class CombinedPoint : IMutablePoint {

			readonly IMutablePoint p1;

			readonly IMutablePoint p2;

			/// <summary>
			/// Both points are stored by reference, and later changes to them show through this
			/// object.
			/// </summary>
			internal CombinedPoint(IMutablePoint p1, IMutablePoint p2) {
				this.p1 = p1;
				this.p2 = p2;
			}

			public double X {
				get { return p1.X; }
				set { p1.X = value; }
			}

			public double Y {
				get { return p2.Y; }
				set { p2.Y = value; }
			}
		}

		/// <summary>
		/// Reads go to getter and writes go to setter, so a write is only visible in a read if the
		/// two objects share state.
		/// </summary>
		sealed class AccessorPoint : IMutablePoint {
			readonly IPositionSettable setter;

			readonly IPoint getter;
			internal AccessorPoint(IPoint getter, IPositionSettable setter) {
				this.getter = getter;
				this.setter = setter;
			}

			/// <summary>
			/// The interface members are explicit, so reading X or Y through an AccessorPoint
			/// variable fails to compile. Only access through IPoint or IMutablePoint can read.
			/// </summary>
			double IPoint.X {
				get { return getter.X; }
			}
			double IMutablePoint.X {
				get { return getter.X; }
				set { setter.X = value; }
			}

			/// <summary>
			/// These public setters have no getter. They let code that holds the concrete type
			/// assign coordinates.
			/// </summary>
			public double X {
				set { setter.X = value; }
			}
			double IMutablePoint.Y {
				get { return getter.Y; }
				set { setter.Y = value; }
			}
			double IPoint.Y {
				get { return getter.Y; }
			}
			public double Y {
				set { setter.Y = value; }
			}
		}
	}
}
