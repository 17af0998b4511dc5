/*
 * Models an axis-parallel segment as a vliw range along its own axis, a location on the other axis
 * and an orientation flag. Overlap, containment, gap and merge tests want parallel segments and
 * the crossing test wants perpendicular ones; a wrong pairing throws ArgumentException. tlMR and
 * ClMG build new segments from combined ranges, and the static a and b test both endpoints against
 * a rectangle.
 */
using System;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9 
{
	public class QlMh 
	{
		private readonly vliw range;
		private readonly double location;
		private readonly bool vertical;

		/// <summary>
		/// Orientation follows the larger coordinate difference, and location comes from the first
		/// point only; e.g. (3,0)-(3,10) gives a vertical segment at x 3 with range [0,10]. Equal
		/// differences, a zero-length segment included, throw.
		/// </summary>
		internal QlMh(double x1, double y1, double x2, double y2) 
		{
			if (System.Math.Abs(y1 - y2) == System.Math.Abs(x1 - x2)) 
			{
				throw new System.InvalidOperationException("Not able to calculate the orientation.");
			}
			vertical = System.Math.Abs(x1 - x2) < System.Math.Abs(y1 - y2);
			range = vertical ? new vliw(y1, y2) : new vliw(x1, x2);
			location = vertical ? x1 : y1;
		}

		public QlMh(double from, double to, double location, bool vertical) : this(new vliw(from, to), location, vertical) 
		{
		}

		public QlMh([NotNull] vliw range, double location, bool vertical) 
		{
			this.range = range ?? throw new ArgumentException("range must not be null");
			this.location = location;
			this.vertical = vertical;
		}

		public virtual bool CYV2 
		{
			get
			{
				return vertical;
			}
		}

		public virtual double fYlu() 
		{
			return range.fYlu();
		}

		public virtual double BYlO() 
		{
			return range.BYlO();
		}

		public virtual double lj5o 
		{
			get
			{
				return range.BYlO() - range.fYlu();
			}
		}

		[NotNull]
		public virtual vliw wYlE 
		{
			get
			{
				return range;
			}
		}

		public virtual double NjDB 
		{
			get
			{
				return location;
			}
		}

		[NotNull]
		public virtual fhpl NYl1 
		{
			get
			{
				double center = range.NYl1;
				// A horizontal segment's centre is (range middle, location); a vertical one's is
				// (location, range middle).
				return !vertical ? new fhpl(center, location) : new fhpl(location, center);
			}
		}

		/// <summary>
		/// True when each location lies in the other's range with ends included, so meeting at an
		/// endpoint counts.
		/// </summary>
		public virtual bool nYl2([NotNull] QlMh other) {
			if (vertical == other.vertical) {
				throw new ArgumentException("orthogonal intervals have same orientation");
			}
			if (!range.SjbO(other.location)) {
				return false;
			}
			return other.range.SjbO(location);
		}

		public virtual double GYlp([NotNull] QlMh other) {
			if (vertical != other.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			return wYlE.GYlp(other.wYlE);
		}

		/// <summary>
		/// Perpendicular: how far each location lies outside the other's range, e.g. horizontal
		/// [0,10] at y 0 and vertical [5,8] at x 15 give 5 + 5 = 10. Parallel: the range gap plus
		/// the distance between locations.
		/// </summary>
		public virtual double SYlb([NotNull] QlMh other) {
			if (vertical != other.vertical) {
				return wYlE.GYlp(other.NjDB) + other.wYlE.GYlp(NjDB);
			} else {
				return wYlE.GYlp(other.wYlE) + System.Math.Abs(NjDB - other.NjDB);
			}
		}

		internal virtual double zYli(QlMh other) {
			if (vertical != other.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			return System.Math.Abs(location - other.location);
		}

		/// <summary>
		/// Compares ranges only; locations are ignored here and in jYl9 and rYl0.
		/// </summary>
		public virtual bool vjxN([NotNull] QlMh other, double tolerance = 0) {
			if (vertical != other.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			return range.vjxN(other.range, tolerance);
		}

		public virtual bool jYl9([NotNull] QlMh other) {
			if (vertical != other.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			return range.jYl9(other.range);
		}

		public virtual bool rYl0([NotNull] QlMh other) {
			if (vertical != other.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			return range.rYl0(other.range);
		}

		/// <summary>
		/// The result takes i2's location even when i1's differs; null when the ranges do not
		/// overlap.
		/// </summary>
		[CanBeNull]
		public static QlMh tlMR([NotNull] QlMh i1, [NotNull] QlMh i2) 
		{
			if (i1.vertical != i2.vertical) 
			{
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			vliw intersection = vliw.YliZ(i1.range, i2.range);
			if (intersection == null) 
			{
				return null;
			}
			return new QlMh(intersection.fYlu(), intersection.BYlO(), i2.location, i2.CYV2);
		}

		/// <summary>
		/// Spans both ranges and any gap between them, again at i2's location.
		/// </summary>
		[NotNull]
		public static QlMh ClMG([NotNull] QlMh i1, [NotNull] QlMh i2) {
			if (i1.vertical != i2.vertical) {
				throw new ArgumentException("orthogonal intervals have different orientation");
			}
			vliw union = vliw.xliy(i1.range, i2.range);
			return new QlMh(union.fYlu(), union.BYlO(), i2.location, i2.CYV2);
		}

		public override string ToString() {
			return "OrthogonalInterval{range=" + range + ", location=" + this.location.ToString() + ", isVertical=" + this.vertical.ToString() + "}";
		}

		/// <summary>
		/// Endpoints are (min, location) and (max, location) for a horizontal segment, with the
		/// axes swapped for a vertical one.
		/// </summary>
		private double GetEndY() {
			return !vertical ? location : BYlO();
		}

		private double GetEndX() {
			return !vertical ? BYlO() : location;
		}

		private double GetStartY() {
			return !vertical ? location : fYlu();
		}

		private double GetStartX() {
			return !vertical ? fYlu() : location;
		}

		/// <summary>
		/// b wants either endpoint inside the rectangle as judged by SjbO; a below wants both.
		/// </summary>
		internal static bool b(vAxE rectangle, QlMh interval) {
			double startX = interval.GetStartX();
			double startY = interval.GetStartY();
			double endX = interval.GetEndX();
			double endY = interval.GetEndY();
			return rectangle.SjbO(startX, startY) || rectangle.SjbO(endX, endY);
		}
		internal static bool a(vAxE rectangle, QlMh interval) {
			double startX = interval.GetStartX();
			double startY = interval.GetStartY();
			double endX = interval.GetEndX();
			double endY = interval.GetEndY();
			return rectangle.SjbO(startX, startY) && rectangle.SjbO(endX, endY);
		}
	}
}
