using System;

namespace zaldaNia.jalsaTro.Util.Geom {
	/// <summary>
	/// Base for mutable points that are read through X and Y. Distance, hashing and equality are
	/// derived only from those two values.
	/// </summary>
	public abstract class AbstractPoint : System.ICloneable {
		/// <summary>
		/// Sets the coordinates of this point.
		/// </summary>
		/// <param name="x">the new x coordinate value.</param>
		/// <param name="y">the new y coordinate value.</param>
		public abstract void SetLocation(double x, double y);

		/// <summary>
		/// Returns the x coordinate of this point.
		/// </summary>
		/// <value>the x coordinate of this point.</value>
		public abstract double X { get; }

		/// <summary>
		/// Returns the y coordinate of this point.
		/// </summary>
		/// <value>the y coordinate of this point.</value>
		public abstract double Y { get; }

		/// <summary>
		/// Creates and returns a deep copy of this point.
		/// </summary>
		/// <returns>a deep copy of this point.</returns>
		public abstract object Clone();
		
		/// <summary>
		/// Sets the coordinates of this point.
		/// </summary>
		/// <value>the new position of this point.</value>
		public virtual AbstractPoint Location {
			set {
				// Copies the coordinates only; this point never keeps a reference to the value.
				SetLocation(value.X, value.Y);
			}
		}


		/// <summary>
		/// Returns a human-readable string of this point.
		/// </summary>
		/// <returns>a human-readable string of this point.</returns>
		public override string ToString() {
			return this.GetType().FullName + "[x=" + X + ",y=" + Y + "]";
		}

		/// <summary>
		/// Calculates the squared distance between a point (x1,y1) and another point (x2,y2).
		/// </summary>
		/// <param name="x1">x coordinate of first point</param>
		/// <param name="y1">y coordinate of first point</param>
		/// <param name="x2">x coordinate of second point</param>
		/// <param name="y2">y coordinate of second point</param>
		/// <returns>the squared distance between the first and second point.</returns>
		/// <seealso cref="Distance(double,double,double,double)"/>
		public static double DistanceSq(double x1, double y1, double x2, double y2) {
			double dx = x1 - x2;
			double dy = y1 - y2;
			return dx * dx + dy * dy;
		}

		/// <summary>
		/// Calculates the distance between a point (x1,y1) and another point (x2,y2).
		/// </summary>
		/// <param name="x1">x coordinate of first point</param>
		/// <param name="y1">y coordinate of first point</param>
		/// <param name="x2">x coordinate of second point</param>
		/// <param name="y2">y coordinate of second point</param>
		/// <returns>the distance between the first and second point.</returns>
		/// <seealso cref="DistanceSq(double,double,double,double)"/>
		public static double Distance(double x1, double y1, double x2, double y2) {
			double dx = x1 - x2;
			double dy = y1 - y2;
			return System.Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Calculates the squared distance between this point (this.x1,this.y1) and another point(px,py).
		/// </summary>
		/// <param name="px">x coordinate of the second point</param>
		/// <param name="py">y coordinate of the second point</param>
		/// <returns>the squared distance between this point and the second point.</returns>
		/// <seealso cref="Distance(double,double)"/>
		public virtual double DistanceSq(double px, double py) {
			// Calls the static four-argument overload with this point's coordinates.
			return DistanceSq(X, Y, px, py);
		}

		/// <summary>
		/// Calculates the squared distance between this point(this.x1,this.y1) and a given point p.
		/// </summary>
		/// <param name="p">a second point object, to compare this one with.</param>
		/// <returns>the squared distance between this point and the second point.</returns>
		/// <seealso cref="DistanceSq(double,double)"/>
		public virtual double DistanceSq(AbstractPoint p) {
			return DistanceSq(p.X, p.Y);
		}
	
		/// <summary>
		/// Calculates the distance between this point (this.x1,this.y1) and another point(px,py).
		/// </summary>
		/// <param name="px">x coordinate of the second point</param>
		/// <param name="py">y coordinate of the second point</param>
		/// <returns>the distance between this point and the second point.</returns>
		/// <seealso cref="DistanceSq(double,double)"/>
		public virtual double Distance(double px, double py) {
			return Distance(X, Y, px, py);
		}

		/// <summary>
		/// Calculates the distance between this point(this.x1,this.y1) and a given point p.
		/// </summary>
		/// <param name="p">a second point object, to compare this one with.</param>
		/// <returns>the distance between this point and the second point.</returns>
		/// <seealso cref="Distance(double,double)"/>
		public virtual double Distance(AbstractPoint p) {
			return this.Distance(p.X, p.Y);
		}

		/// <summary>
		/// Gets the hash code for this point.
		/// </summary>
		/// <returns>a hash code for this point.</returns>
		public override int GetHashCode() {
			// Derived only from X and Y, so it agrees with Equals, which compares those same
			// values.
			return 37 * DoubleHash(X) + DoubleHash(Y);
		}

		/// <summary>
		/// Compares the specified Object with this point for equality.
		/// </summary>
		/// <param name="obj">the Object to compare to this point</param>
		/// <returns>true if the objects are the same, false otherwise.</returns>
		public override bool Equals(object obj) {
			if(obj == this) {
				return true;
			}
			// Any AbstractPoint subclass with equal coordinates counts as equal, whatever its
			// runtime type.
			if(obj is AbstractPoint) {
				AbstractPoint p = (AbstractPoint) obj;
				// Exact comparison of doubles, so coordinates that differ only by rounding are
				// unequal.
				if(p.X == X) {
					if(p.Y == Y) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts a double value to a integer hash value.
		/// </summary>
		/// <param name="value">the double value to be transformed.</param>
		/// <returns>an int hash value for the given double.</returns>
		internal static int DoubleHash(double value) {
			long b = ArrayFactory.DoubleToLongBits(value);
			// Folds the high 32 bits of the double's bit pattern into the low 32 bits, so both
			// halves affect the hash.
			return (int) (b ^ (b >> 32));
		}

		protected AbstractPoint() {
		}

		public class Double : AbstractPoint {
			internal double xCoord = 0;
			internal double yCoord = 0;

			/// <summary>
			/// Creates a new point set to the given x and y coordinates.
			/// </summary>
			/// <param name="x">the x coordinate of the point.</param>
			/// <param name="y">the y coordinate of the point.</param>
			public Double(double x, double y) {
				// Goes through SetLocation, so any override of it also applies during
				// construction.
				SetLocation(x, y);
			}

			/// <summary>
			/// Creates a new point with both coordinates set to zero.
			/// </summary>
			public Double() : this(0, 0) {
			}

			public override double X {
				get {
					return this.xCoord;
				}
			}

			public override double Y {
				get {
					return this.yCoord;
				}
			}

			public override object Clone() {
				// Creates a new Double from the current coordinates, so the copy is independent of
				// this point.
				return new AbstractPoint.Double(this.X,this.Y);
			}

			public override void SetLocation(double x, double y) {
				this.xCoord = x;
				this.yCoord = y;
			}
		}
	}
}
