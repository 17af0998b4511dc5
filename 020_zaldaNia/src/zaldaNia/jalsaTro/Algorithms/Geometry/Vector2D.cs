namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	
	/// <summary>
	/// Vector class that allows double precision vector calculations.
	/// </summary>
	/// <remarks>
	/// Vector2D is mutable, i.e. correcting it is allowed.
	/// Vector2D was made mutable to enhance performance.
	/// </remarks>
	public class Vector2D {
		private double dx;
		private double dy;

		/// <summary>
		/// Creates a new Vector2D using the specified values for the delta x and delta y values.
		/// </summary>
		/// <param name="dx">delta x</param>
		/// <param name="dy">delta y</param>
		public Vector2D(double dx, double dy) {
			this.dx = dx;
			this.dy = dy;
		}

		/// <summary>
		/// Creates a new Vector2D by deep copying an existing one.
		/// </summary>
		/// <param name="v">a Vector2D to be deep copied.</param>
		public Vector2D(Vector2D v) {
			this.dx = v.X;
			this.dy = v.Y;
		}

		/// <summary>
		/// Creates a new Vector2D using two points.
		/// </summary>
		/// <param name="p1">the first point, the vector should be pointing to.</param>
		/// <param name="p2">the second point, the vector should be pointing from.</param>
		/// <remarks>
		/// left delta point - right delta point.
		/// </remarks>
		public Vector2D(Point2D p1, Point2D p2) {
			// The result points from p2 to p1. For example, p1 (3,4) and p2 (1,1) give (2,3).
			this.dx = p1.X - p2.X;
			this.dy = p1.Y - p2.Y;
		}

		/// <summary>
		/// Creates a new vector where dx and dy are the x and y components of p1.
		/// </summary>
		/// <param name="p1">a point from which the values are taken.</param>
		public Vector2D(Point2D p1) {
			this.dx = p1.X;
			this.dy = p1.Y;
		}

		/// <summary>
		/// Creates a new Vector2D using four double points.
		/// </summary>
		/// <param name="x1">x coordinate of the first point, the vector should be pointing to.</param>
		/// <param name="y1">y coordinate of the first point, the vector should be pointing to.</param>
		/// <param name="x2">x coordinate of the second point, the vector should be pointing from.</param>
		/// <param name="y2">y coordinate of the second point, the vector should be pointing from.</param>
		/// <remarks>
		/// Left delta point - right delta point.
		/// </remarks>
		public Vector2D(double x1, double y1, double x2, double y2) {
			this.dx = x1 - x2;
			this.dy = y1 - y2;
		}

		/// <summary>
		/// Gets the x component of this vector.
		/// </summary>
		/// <returns>the x component of this vector.</returns>
		public virtual double X {
			get {
				return this.dx;
			}
		}

		/// <summary>
		/// Gets the y component of this vector.
		/// </summary>
		/// <returns>the y component of this vector.</returns>
		public virtual double Y {
			get {
				return this.dy;
			}
		}

		/// <summary>
		/// Normalizes this vector to unit length.
		/// </summary>
		/// <remarks>
		/// If the vector is not normalizable, i.e. has 0-length, there will be left unchanged.
		/// </remarks>
		public virtual void Normalize() {
			// A zero vector is left unchanged, which avoids dividing by a zero length.
			if(this.dx == 0 && this.dy == 0) {
				return;
			}
			double l = Length();
			this.dx /= l;
			this.dy /= l;
		}


		/// <summary>
		/// Rotates this vector through a given angle.
		/// </summary>
		/// <param name="angle">the angle to rotate the vector about (in rads).</param>
		/// <returns>the rotated vector as a new Vector2D instance.</returns>
		public virtual Vector2D Rotate(double angle) {
			// This is the standard counter-clockwise rotation matrix, and this vector is not
			// modified. For example, rotating (1,0) by pi/2 gives about (0,1).
			double nx = System.Math.Cos(angle) * this.dx - System.Math.Sin(angle) * this.dy;
			double ny = System.Math.Sin(angle) * this.dx + System.Math.Cos(angle) * this.dy;
			return new Vector2D(nx, ny);
		}


		/// <summary>
		/// Adds a given vector &lt;v&gt; to this one.
		/// </summary>
		/// <param name="v">the second summand.</param>
		public virtual void Add(Vector2D v) {
			this.dx += v.X;
			this.dy += v.Y;
		}

		/// <summary>
		/// Adds the v and w vectors and returns the result.
		/// </summary>
		/// <param name="v">first summand.</param>
		/// <param name="w">the second summand.</param>
		/// <returns>the sum of the given vectors.</returns>
		public static Vector2D Add(Vector2D v, Vector2D w) {
			Vector2D vr = new Vector2D(v);
			vr.Add(w);
			return vr;
		}


		/// <summary>
		/// Translates a point by the vector and returns a new point; p is not modified.
		/// </summary>
		public static Point2D Add(Point2D p, Vector2D v)
		{
			return new Point2D(p.X + v.X, p.Y + v.Y);
		}

		/// <summary>
		/// Scales the vector by the given factor about the origin.
		/// </summary>
		/// <param name="factor">the factor to scale by.</param>
		public virtual void Scale(double factor) {
			this.dx *= factor;
			this.dy *= factor;
		}

		/// <summary>
		/// Determines the length of the vector.
		/// </summary>
		/// <returns>the length of the vector.</returns>
		public virtual double Length() {
			return System.Math.Sqrt(this.dx * this.dx + this.dy * this.dy);
		}

		/// <summary>
		/// Indicates if v2 is left of v1.
		/// </summary>
		public static bool IsLeftTurn(Vector2D v1, Vector2D v2) {
			// This is the z component of the cross product. A positive value means v2 lies
			// counter-clockwise of v1. Parallel vectors give 0 and count as not a left turn.
			return v1.X * v2.Y - v1.Y * v2.X > 0.0;
		}

		/// <summary>
		/// Normalizes the given vector to unit length.
		/// </summary>
		/// <param name="v">the vector to normalize.</param>
		/// <returns>a new normalized vector.</returns>
		/// <seealso cref="Vector2D.Normalize()"/>
		public static Vector2D Normalized(Vector2D v) {
			Vector2D t = new Vector2D(v.X, v.Y);
			t.Normalize();
			return t;
		}

		/// <summary>
		/// Determines the perpendicular vector to the given vector.
		/// </summary>
		/// <param name="v">a vector to determine its perpendicular.</param>
		/// <returns>the perpendicular vector to v.</returns>
		public static Vector2D Perpendicular(Vector2D v) {
			// The result has unit length and is rotated a quarter turn counter-clockwise. For
			// example, (0,2) gives (-1,0).
			double l = v.Length();
			return new Vector2D(-v.Y / l, v.X / l);
		}

		/// <summary>
		/// Calculates the inner product of the vectors v1 and v2.
		/// </summary>
		/// <param name="v1">the left factor.</param>
		/// <param name="v2">the right factor.</param>
		/// <returns>the inner product of v1 and v2.</returns>
		public static double Dot(Vector2D v1, Vector2D v2) {
			return v1.X * v2.X + v1.Y * v2.Y;
		}

		/// <summary>
		/// Determines the angle of two vectors.
		/// </summary>
		/// <param name="v1">the first vector.</param>
		/// <param name="v2">the second vector.</param>
		/// <returns>the angle from v1 to v2 in rads</returns>
		public static double GetAngle(Vector2D v1, Vector2D v2) {
			double cos = Dot(v1, v2) / (v1.Length() * v2.Length());
			double angle;
			// Rounding can push the cosine slightly outside [-1,1], where Acos returns NaN, so the
			// value is clamped first.
			if(cos >= 1) {
				angle = System.Math.Acos(1);
			} else {
				if(cos <= -1) {
					angle = System.Math.Acos(-1);
				} else {
					angle = System.Math.Acos(System.Math.Min(1.0, cos));
				}
			}
			// Acos only covers 0 to pi. Clockwise turns are mapped to 2*pi minus that angle, so
			// the result lies in [0, 2*pi]. For example, from (1,0) to (0,-1) the result is
			// 3*pi/2. Parallel vectors with the same direction give 2*pi rather than 0.
			if(!IsLeftTurn(v1, v2)) {
				angle = System.Math.PI * 2 - angle;
			}
			return angle;
		}

		/// <summary>
		/// Returns a human-readable representation of this instance.
		/// </summary>
		/// <returns>a human-readable representation of this instance.</returns>
		public override string ToString() {
			return "X: " + X + " Y: " + Y;
		}
	}
}
