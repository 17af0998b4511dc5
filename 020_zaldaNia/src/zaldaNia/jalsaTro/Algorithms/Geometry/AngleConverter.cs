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

		/// <summary>The angle in degrees of an angle given in radians.</summary>
		public static double ToDegrees(double radians) {
			return radians * 180.0 / System.Math.PI;
		}

		/// <summary>The angle in radians of an angle given in degrees.</summary>
		public static double ToRadians(double degrees) {
			return degrees * System.Math.PI / 180.0;
		}

		public static bool AreCollinear(Point2D p1, Point2D p2, Point2D p3) {
			return Orientation(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y) == 0;
		}
	}
}
