namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	/// <summary>
	/// RectangleD represents a rectangle object.
	/// </summary>
	public class RectangleD : Dimension2D, IBoundingBoxProvider {
		/// <summary>
		/// X coordinate of upper left point.
		/// </summary>
		internal readonly double originX;

		/// <summary>
		/// Y coordinate of upper left point.
		/// </summary>
		internal readonly double originY;

		/// <summary>
		/// <see cref="Point2D"/> instance representing <see cref="Location"/>
		/// </summary>
		private Point2D c;

		/// <summary>
		/// Creates a new zero RectangleD.
		/// </summary>
		public RectangleD()
			: base(0, 0) {
			this.originX = 0;
			this.originY = 0;
		}

		/// <summary>
		/// Creates a new rectangle from a <see cref="Point2D"/> indicating the upper left point and 
		/// a <see cref="Dimension2D"/> object defining its width and height.
		/// </summary>
		/// <param name="pos">top left point</param>
		/// <param name="size">dimension of the rectangle</param>
		public RectangleD(Point2D pos, Dimension2D size)
			: base(size.WidthValue, size.HeightValue) {
			this.originX = pos.XValue;
			this.originY = pos.YValue;
			// Reuses the given point as Location, so a later change to that point object shows
			// through Location while originX and originY keep the values captured here.
			this.c = pos;
		}


		/// <summary>
		/// Creates a new RectangleD using the specified attributes.
		/// </summary>
		/// <param name="x">X coordinate of top left point.</param>
		/// <param name="y">Y coordinate of top left point.</param>
		/// <param name="width">width of rectangle.</param>
		/// <param name="height">height of rectangle.</param>
		public RectangleD(double x, double y, double width, double height)
			: base(width, height) {
			this.originX = x;
			this.originY = y;
		}

		/**
		 * Calculates the Manhattan-distance between corners of this rectangle
		 * and another one (namely it sums up the horizontal and vertical differences of the closest corners).
		 * @param	other	the rectangle to compare this rectangle to
		 * @return	the Manhattan distance between this rectangle and the specified one
		 */
		public virtual double GetRectangleDistance(RectangleD other) {
			// The horizontal and vertical gaps are added separately, and each is zero when the
			// projections overlap. For example, [0,0,10,10] and [15,20,5,5] give 5 + 10 = 15.
			// Overlapping or touching rectangles give 0.
			double d = 0;
			Point2D t = new Point2D(this.X, this.Y);
			Point2D locBR = new Point2D(this.X + this.Width, this.Y + this.Height);
			Point2D locOT = new Point2D(other.X, other.Y);
			Point2D locOBR = new Point2D(other.X + other.Width, other.Y + other.Height);

			if (locBR.X < locOT.X) {
				d += System.Math.Abs(locOT.X - locBR.X);
			} else if (t.X > locOBR.X) {
				d += System.Math.Abs(locOBR.X - t.X);
			}
			if (locBR.Y < locOT.Y) {
				d += System.Math.Abs(locOT.Y - locBR.Y);
			} else if (t.Y > locOBR.Y) {
				d += System.Math.Abs(locOBR.Y - t.Y);
			}
			return d;
		}

		/// <summary>
		/// X coordinate for this rect.
		/// </summary>
		public double X {
			get {
				return this.originX;
			}
		}
		
		/// <summary>
		/// Y coordinate for this rect.
		/// </summary>
		public double Y {
			get {
				return this.originY;
			}
		}

		/// <summary>
		/// Returns the location of this rectangle, defined as a <see cref="Point2D"/> object.
		/// </summary>
		public Point2D Location {
			get {
				if(this.c == null) {
					// Created lazily on first access and then cached, so repeated calls return the
					// same instance.
					this.c = new Point2D(this.originX, this.originY);
				}
				return this.c;
			}
		}
		
		/// <summary>
		/// Returns this RectangleD.
		/// </summary>
		/// <remarks>Not a deep copy!</remarks>
		public virtual RectangleD BoundingBox {
			get {
				return this;
			}
		}

		/// <summary>
		/// Checks whether this rectangle contains the point (x,y).
		/// </summary>
		/// <param name="x">the x-coordinate of the point to test.</param>
		/// <param name="y">the y-coordinate of the point to test.</param>
		/// <returns>true if point is contained in rectangle.</returns>
		public virtual bool Contains(double x, double y) {
			// Uses half-open bounds: the left and top edges are inside, the right and bottom edges
			// are not.
			return RectangleD.Contains(this.originX, this.originY, base.WidthValue, base.HeightValue, x, y, false);
		}
	
		/// <summary>
		/// Checks whether the Rectangle defined by rx,ry, rw, rh contains the given point.
		/// </summary>
		/// <param name="rx">the x-coordinate of the rectangle's upper left corner</param>
		/// <param name="ry">the y-coordinate of the rectangle's upper left corner</param>
		/// <param name="rw">the width of the rectangle</param>
		/// <param name="rh">the height of the rectangle</param>
		/// <param name="x">the x-coordinate of the point to be tested against the rectangle</param>
		/// <param name="y">the y-coordinate of the point to be tested against the rectangle</param>
		/// <returns><see langword="true"/> iff (x,y) is contained in the given rectangle (bounds are exclusive)</returns>
		public static bool Contains(double rx, double ry, double rw, double rh, double x, double y) {
			return RectangleD.Contains(rx, ry, rw, rh, x, y, false);
		}

		/// <summary>
		/// Checks whether the Rectangle defined by rx,ry, rw, rh contains the given point.
		/// </summary>
		/// <param name="rx">the x-coordinate of the rectangle's upper left corner</param>
		/// <param name="ry">the y-coordinate of the rectangle's upper left corner</param>
		/// <param name="rw">the width of the rectangle</param>
		/// <param name="rh">the height of the rectangle</param>
		/// <param name="x">the x-coordinate of the point to be tested against the rectangle</param>
		/// <param name="y">the y-coordinate of the point to be tested against the rectangle</param>
		/// <param name="closed">whether the far bounds of the rectangle are inclusive</param>
		/// <returns><see langword="true"/> iff (x,y) is contained in the given rectangle</returns>
		public static bool Contains(double rx, double ry, double rw, double rh, double x, double y, bool closed) {
			if(!closed) {
				// The offsets x - rx and y - ry are compared against the width and height. With
				// open bounds, a point at exactly rx + rw lies outside. A zero or negative width
				// or height contains nothing when open, and only the edge line when closed.
				return x >= rx && x - rx < rw && y >= ry && y - ry < rh;
			} else {
				return x >= rx && x - rx <= rw && y >= ry && y - ry <= rh;
			}
		}

		/// <summary>
		/// Checks whether this rectangle contains the point (x,y).
		/// </summary>
		/// <param name="p">the point to test.</param>
		/// <returns>true if point is contained in rectangle.</returns>
		public virtual bool Contains(Point2D p) {
			return this.Contains(p.XValue, p.YValue);
		}

		/// <summary>
		/// Checks whether this rectangle contains the other rectangle.
		/// </summary>
		/// <param name="p">the RectangleD to test.</param>
		/// <returns>true if the other rectangle is included.</returns>
		public virtual bool Contains(RectangleD p) {
			return this.Contains(p.originX, p.originY, p.WidthValue, p.HeightValue);
		}

		/// <summary>
		/// Checks whether this rectangle contains the rectangle, whose upper left corner is (x,y), with width "width" and height "height"
		/// </summary>
		/// <param name="x">the x-coordinate of the upper left corner of the rectangle to test.</param>
		/// <param name="y">the y-coordinate of the upper left corner of the rectangle to test.</param>
		/// <param name="width">the width of the rectangle to test.</param>
		/// <param name="height">the height of the rectangle to test.</param>
		/// <returns>true if the other rectangle is included.</returns>
		public virtual bool Contains(double x, double y, double width, double height) {
			// Only the two opposite corners are tested, and the far corner uses the exclusive
			// bounds. A rectangle that shares this one's right or bottom edge is therefore not
			// contained. For example, [0,0,10,10] does not contain itself.
			return this.Contains(x, y) && this.Contains(x + width, y + height);
		}
		
		/// <summary>
		/// Determines whether the intersection area of two specified rectangles is empty.
		/// </summary>
		/// <remarks>
		/// A one-point-intersection of the two rectangles is not
		/// considered as an intersection at all.
		/// </remarks>
		/// <param name="r1">The first rectangle to test.</param>
		/// <param name="r2">The second rectangle to test.</param>
		/// <returns>true if the rectangles intersect in an area.</returns>
		public static bool Intersects(RectangleD r1, RectangleD r2) {
			// Strict comparisons on every side mean that rectangles which only touch along an edge
			// or at a corner do not intersect.
			return (r1.originX + r1.WidthValue > r2.originX) && (r1.originX < r2.originX + r2.WidthValue) && (r1.originY + r1.HeightValue > r2.originY) && (r1.originY < r2.originY + r2.HeightValue);
		}


		/// <summary>
		/// Returns a human-readable string representing this RectangleD.
		/// </summary>
		/// <returns>a human-readable string representing this RectangleD.</returns>
		public override string ToString() {
			return "[" + this.originX + ',' + this.originY + ',' + base.WidthValue + ',' + base.HeightValue + ']';
		}

		/// <summary>
		/// Returns a hashcode for this instance.
		/// </summary>
		/// <returns>a hashcode for this instance.</returns>
		public override int GetHashCode() {
			// Combines the bit patterns of both origin coordinates with the dimension hash. Equal
			// rectangles therefore hash equally, as Equals compares exactly these four values.
			long h = zaldaNia.jalsaTro.Util.ArrayFactory.DoubleToLongBits(this.originX) >> 1 ^ zaldaNia.jalsaTro.Util.ArrayFactory.DoubleToLongBits(this.originY);
			return base.GetHashCode() << 1 ^ (int) (h ^ (h >> 32));
		}

		/// <summary>
		/// Compares this instance with another object.
		/// </summary>
		/// <param name="o">the object to be compared with this instance</param>
		/// <returns>true iff o is an instance RectangleD, .equals the dimensions, and bounds</returns>
		public override bool Equals(object o) {
			if(this == o) {
				return true;
			} else if(o is RectangleD) {
				RectangleD r = (RectangleD)o;
				// Exact floating-point comparison: values that differ only by rounding are treated
				// as unequal.
				if(r.originX == this.originX && r.originY == this.originY)
					if(r.WidthValue == base.WidthValue && r.HeightValue == base.HeightValue) {
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// Compares this RectangleD instance with another object. Compares the location first
		/// and calls the super implementation for comparing width and height afterwards.
		/// </summary>
		/// <param name="o">the object to be compared with this instance</param>
		/// <returns>-1,0,1 iff o is instance RectangleD, has greater/same/lower values</returns>
		public override int CompareTo(object o) {
			// Throws if o is not a RectangleD. Ordering is decided by the origin before the
			// dimensions are compared.
			RectangleD r = (RectangleD)o;
			if(this.originX < r.originX) return -1;
			if(this.originX > r.originX) return 1;
			if(this.originY < r.originY) return -1;
			if(this.originY > r.originY) return 1;
			return base.CompareTo(o);
		}
	}
}
