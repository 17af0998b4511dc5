namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	
	/// <summary>
	/// Orientation tests of three points in the plane, as the layout helpers call them.
	/// </summary>
	public static class AngleConverter {
		/// <summary>
		/// Returns 1 if the points turn counterclockwise (y pointing down), -1 if clockwise and 0 if they are collinear.
		/// </summary>
		public static int Orientation(double x1, double y1, double x2, double y2, double x3, double y3) {
			double cross = (x2 - x1) * (y3 - y1) - (y2 - y1) * (x3 - x1);
			return cross < 0 ? 1 : cross > 0 ? -1 : 0;
		}

		/// <summary>The orientation of three points, as <see cref="Orientation(double, double, double, double, double, double)"/>.</summary>
		public static int Orientation(Point2D p1, Point2D p2, Point2D p3) {
			return Orientation(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
		}

		/// <summary>
		/// Whether the path p1, p2, p3 turns left at p2 with y pointing down, the turn that the triangulator's faces
		/// make at their corners (they keep the face on the right of each edge, so their corners turn
		/// counterclockwise with y pointing down).
		/// </summary>
		public static bool IsLeftTurn(Point2D p1, Point2D p2, Point2D p3) {
			return Orientation(p1, p2, p3) > 0;
		}

		/// <summary>
		/// Positive if p4 lies inside the circle through p1, p2 and p3, negative if outside, 0 if on it or if the
		/// three are collinear, whichever way p1, p2, p3 turn.
		/// </summary>
		public static double InCircle(Point2D p1, Point2D p2, Point2D p3, Point2D p4) {
			double ax = p1.X - p4.X, ay = p1.Y - p4.Y;
			double bx = p2.X - p4.X, by = p2.Y - p4.Y;
			double cx = p3.X - p4.X, cy = p3.Y - p4.Y;
			double det = (ax * ax + ay * ay) * (bx * cy - cx * by)
				- (bx * bx + by * by) * (ax * cy - cx * ay)
				+ (cx * cx + cy * cy) * (ax * by - bx * ay);
			// The determinant is positive for a point inside when p1, p2, p3 turn counterclockwise with y pointing
			// up, where Orientation gives -1.
			return -Orientation(p1, p2, p3) * det;
		}

		/// <summary>The angle in degrees of an angle given in radians.</summary>
		public static double ToDegrees(double radians) {
			return radians * 180.0 / System.Math.PI;
		}

		/// <summary>The angle in radians of an angle given in degrees.</summary>
		public static double ToRadians(double degrees) {
			return degrees * System.Math.PI / 180.0;
		}

		/// <summary>
		/// The convex hull of the given points (a list of <see cref="Point2D"/>), its corners in
		/// order around it; points on its sides are left out.
		/// </summary>
		public static zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ConvexHull(System.Collections.IList points) {
			System.Collections.Generic.List<Point2D> sorted = new System.Collections.Generic.List<Point2D>();
			foreach (object p in points) {
				sorted.Add((Point2D)p);
			}
			sorted.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
			Point2D[] hull = new Point2D[2 * sorted.Count];
			int k = 0;
			for (int i = 0; i < sorted.Count; i++) {
				while (k >= 2 && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0) {
					k--;
				}
				hull[k++] = sorted[i];
			}
			for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--) {
				while (k >= lower && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0) {
					k--;
				}
				hull[k++] = sorted[i];
			}
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList result = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			for (int i = 0; i < (sorted.Count > 1 ? k - 1 : k); i++) {
				result.Add(hull[i]);
			}
			return result;
		}

		private static double Cross(Point2D o, Point2D a, Point2D b) {
			return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
		}

		public static bool AreCollinear(Point2D p1, Point2D p2, Point2D p3) {
			return Orientation(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y) == 0;
		}
	}
}
