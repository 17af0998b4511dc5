/*
 * Stores two fhpl endpoints fixed at construction, reading their rhp3 and LhpO fields as x and y,
 * and derives a vAxE bound and an intersection answer from them.
 */
namespace qAP9 {
	internal class LineSegment {
		internal readonly fhpl start;
		internal readonly fhpl end;

		internal LineSegment(double startX, double startY, double endX, double endY) : this(new fhpl(startX, startY), new fhpl(endX, endY)) {
		}

		internal LineSegment(fhpl start, fhpl end) {
			this.start = start;
			this.end = end;
		}

		internal virtual fhpl GetStart() {
			return start;
		}

		internal virtual double GetStartX() {
			return start.rhp3;
		}

		internal virtual double GetStartY() {
			return start.LhpO;
		}

		internal virtual fhpl GetEnd() {
			return end;
		}

		internal virtual double GetEndX() {
			return end.rhp3;
		}

		internal virtual double GetEndY() {
			return end.LhpO;
		}

		/// <summary>
		/// Takes the smaller x and smaller y as origin and absolute differences as width and
		/// height, so endpoint order never yields a negative size; e.g. start (5,1), end (2,4)
		/// gives x 2, y 1, width 3, height 3.
		/// </summary>
		internal virtual vAxE GetBounds() {
			double x1 = start.rhp3;
			double x2 = end.rhp3;
			double x;
			double width;
			double y1;
			double y2;
			double y;
			double height;
			if (x1 >= x2) {
				x = x2;
				width = x1 - x2;
				y1 = start.LhpO;
				y2 = end.LhpO;
				if (y1 >= y2) {
					y = y2;
					height = y1 - y2;
				} else {
					y = y1;
					height = y2 - y1;
				}
			} else {
				x = x1;
				width = x2 - x1;
				y1 = start.LhpO;
				y2 = end.LhpO;
				if (y1 >= y2) {
					y = y2;
					height = y1 - y2;
				} else {
					y = y1;
					height = y2 - y1;
				}
			}
			return new vAxE(x, y, width, height);
		}

		internal virtual bool Intersects(LineSegment other) {
			// The other segment's four coordinates go to ih1s.Xh1Q before this segment's, and its
			// result is returned unchanged.
			return ih1s.Xh1Q(other.GetStartX(), other.GetStartY(), other.GetEndX(), other.GetEndY(), GetStartX(), GetStartY(), GetEndX(), GetEndY());
		}
	}
}
