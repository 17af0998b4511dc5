/*
 * Places grid lines at origin + k * spacing on each axis and snaps ranges and coordinates onto
 * them. The horizontal flag picks the x origin; for a QlMh it is the inverse of CYV2, so the
 * segment's own range is checked against lines along its axis. Refinements halve the spacing to
 * fit narrow ranges, and a coordinate that cannot be snapped maps to positive infinity.
 */
namespace zaldaNia.Layout.Router.Polyline
{
	public sealed class Grid {

		private readonly double originX;
		private readonly double originY;
		private readonly double spacing;
		public Grid(double x, double y, double gridSpacing) {
			originX = x;
			originY = y;
			// A spacing below 1 is raised to 1.
			spacing = System.Math.Max(1.0, gridSpacing);
		}

		public double JliC() {
			return originX;
		}

		public double nlit() {
			return originY;
		}

		public double Vlin() {
			return spacing;
		}

		/// <summary>
		/// Unbounded ranges always fit; otherwise true when a grid line lies in the range. With
		/// origin 0 and spacing 10, [12,25] holds 20 but [12,18] holds none.
		/// </summary>
		internal bool a(qAP9.vliw range, bool horizontal) {
			if (range.fYlu() == double.MinValue) {
				return true;
			}
			if (range.BYlO() == double.MaxValue) {
				return true;
			}
			int index = a(range.fYlu(), horizontal);
			return a(index, horizontal) + this.spacing <= range.BYlO() + 1E-06;
		}

		/// <summary>
		/// Counts the halvings of the cell at the range's minimum needed before a refined line
		/// falls inside, or -1 past maxRefinements; [12,18] needs 1, which puts a line at 15.
		/// </summary>
		internal int a(qAP9.vliw range, bool horizontal, int maxRefinements) {
			if (range.fYlu() == double.MinValue) {
				return 0;
			} else if (range.BYlO() == double.MaxValue) {
				return 0;
			} else {
				int index = this.a(range.fYlu(), horizontal);
				double lower = this.a(index, horizontal);
				double upper = lower + this.spacing;
				for (int step = 0; step <= maxRefinements; step++) {
					if (upper > range.BYlO() + 1E-06) {
						double middle = (lower + upper) / 2.0;
						if (middle < range.fYlu() - 1E-06) {
							lower = middle;
						} else {
							upper = middle;
						}
					} else {
						return step;
					}
				}
				return -1;
			}
		}

		internal bool a(qAP9.QlMh interval) {
			return a(interval.wYlE, !interval.CYV2);
		}

		internal double a(int index, bool horizontal) {
			double offset = index * this.spacing;
			return offset + (horizontal ? this.originX : this.originY);
		}

		/// <summary>
		/// Index of the last line strictly below coordinate; at origin 0 and spacing 10, 20 gives 1
		/// and 25 gives 2, because the slack and the check keep a line equal to coordinate out.
		/// </summary>
		internal int a(double coordinate, bool horizontal) {
			double origin = horizontal ? this.originX : this.originY;
			double index = System.Math.Floor((coordinate - origin) / this.spacing - 1E-06);
			return (this.a(qAP9.gqw7.a(index), horizontal) >= coordinate) ? qAP9.gqw7.a(index - 1.0) : qAP9.gqw7.a(index);
		}

		/// <summary>
		/// Mirror of the above: index of the first line strictly above coordinate, so 20 and 25
		/// both give 3.
		/// </summary>
		internal int b(double coordinate, bool horizontal) {
			double origin = horizontal ? originX : originY;
			double index = System.Math.Ceiling((coordinate - origin) / spacing + 1E-06);
			return (a(qAP9.gqw7.a(index), horizontal) <= coordinate) ? qAP9.gqw7.a(index + 1.0) : qAP9.gqw7.a(index);
		}

		internal qAP9.QlMh b(qAP9.QlMh interval) {
			qAP9.vliw range = this.b(interval.wYlE, !interval.CYV2);
			return (null != range) ? new qAP9.QlMh(range, interval.NjDB, interval.CYV2) : null;
		}

		/// <summary>
		/// Narrows the range to the grid lines inside it, ends included, or null when there are
		/// none: [12,25] gives [20,20] and [20,30] stays [20,30].
		/// </summary>
		internal qAP9.vliw b(qAP9.vliw range, bool horizontal) {
			int first = this.a(range.fYlu(), horizontal) + 1;
			int last = this.b(range.BYlO(), horizontal) - 1;
			return (last >= first) ? new qAP9.vliw(a(first, horizontal), a(last, horizontal)) : null;
		}

		internal double a(double coordinate, qAP9.vliw range, bool horizontal) {
			return a(coordinate, range, horizontal, 0);
		}

		internal double a(double coordinate, qAP9.vliw range, bool horizontal, int refinements) {
			if (a(range, horizontal, refinements) < 0) {
				return double.PositiveInfinity;
			}
			double clamped = range.CYlU(coordinate);
			int index = a(clamped, horizontal);
			double lower = a(index, horizontal);
			double upper = lower + this.spacing;
			for (int step = 0; step < refinements; step++) {
				double middle = (lower + upper) / 2.0;
				if (middle >= clamped) 
				{
					upper = middle;
				} else {
					lower = middle;
				}
			}
			bool lowerIsCloser = System.Math.Abs(lower - coordinate) <= System.Math.Abs(upper - coordinate);
			double lowerDistance = range.GYlp(lower);
			double upperDistance = range.GYlp(upper);
			if (lowerIsCloser && lowerDistance < 1E-06) {
				return lower;
			}
			if (upperDistance > 1E-06 && lowerDistance < upperDistance) {
				return lower;
			}
			return upper;
		}

		internal double a(double coordinate, qAP9.QlMh interval) {
			return a(coordinate, interval.wYlE, !interval.CYV2);
		}

		public override string ToString() {
			return "Grid[(" + this.originX.ToString() + ";" + this.originY.ToString() + "); " + this.spacing.ToString() + "]";
		}

		/// <summary>
		/// Snapping distance, or positive infinity when the range cannot hold a line.
		/// </summary>
		internal double b(double coordinate, qAP9.QlMh interval) {
			double snapped = this.a(coordinate, interval);
			return snapped != double.PositiveInfinity ? System.Math.Abs(coordinate - snapped) : snapped;
		}
	}
}
