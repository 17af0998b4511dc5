/*
 * Closed numeric interval with ends ordered on construction, offering point and interval tests,
 * distances, clamping and static builders for intersection, hull, gap and rectangle. Tolerant
 * checks take a caller tolerance or a default epsilon of 1E-06.
 */
using System;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Algorithms;

namespace qAP9 
{
	public class vliw 
	{
		private readonly double minimum;
		private readonly double maximum;
		/// <summary>
		/// Argument order does not matter: vliw(5, 2) and vliw(2, 5) both give [2, 5].
		/// </summary>
		public vliw(double first, double second) 
		{
			minimum = System.Math.Min(first, second);
			maximum = System.Math.Max(first, second);
		}

		public virtual double fYlu() 
		{
			return minimum;
		}

		public virtual double BYlO() 
		{
			return maximum;
		}

		public virtual double NYl1 
		{
			get
			{
				return 0.5 * (minimum + maximum);
			}
		}

		public virtual bool SjbO(double value) 
		{
			return value >= minimum && value <= maximum;
		}

		public virtual double lj5o 
		{
			get
			{
				return maximum - minimum;
			}
		}

		/// <summary>
		/// Touching counts at tolerance 0: [0,10] and [10,20] overlap, but not with tolerance 1,
		/// since 10 - 1 = 9 &lt; 10.
		/// </summary>
		public virtual bool vjxN([NotNull] vliw other, double tolerance = 0) 
		{
			return minimum + tolerance <= other.maximum && maximum - tolerance >= other.minimum;
		}

		public virtual double GYlp(double value) 
		{
			if (value < minimum) {
				return minimum - value;
			} else if (value > maximum) {
				return value - maximum;
			} else {
				return 0.0;
			}
		}

		/// <summary>
		/// Zero when the intervals overlap or touch, else the length of the gap between them.
		/// </summary>
		public virtual double GYlp([NotNull] vliw other) {
			if (maximum < other.minimum) {
				return other.minimum - maximum;
			} else if (minimum > other.maximum) {
				return minimum - other.maximum;
			} else {
				return 0.0;
			}
		}

		/// <summary>
		/// True when this interval lies inside other, each end allowed to stick out by epsilon.
		/// </summary>
		public virtual bool jYl9([NotNull] vliw other, double epsilon = 1E-06) {
			return other.minimum - epsilon <= minimum && other.maximum + epsilon >= maximum;
		}

		public virtual double CYlU(double value) {
			if (value < minimum) {
				return minimum;
			} else if (value > maximum) {
				return maximum;
			} else {
				return value;
			}
		}

		public virtual bool xYlF([NotNull] vliw other) {
			return maximum < other.minimum;
		}

		public virtual bool vYlT([NotNull] vliw other) {
			return minimum > other.maximum;
		}

		public override string ToString() {
			return "[" + minimum.ToString() + ", " + maximum.ToString() + "]";
		}

		public virtual bool rYl0([NotNull] vliw other, double epsilon = 1E-06) {
			return System.Math.Abs(minimum - other.minimum) < epsilon && System.Math.Abs(maximum - other.maximum) < epsilon;
		}

		[CanBeNull]
		public static vliw YliZ([NotNull] vliw i1, [NotNull] vliw i2) {
			if (!i1.vjxN(i2)) {
				return null;
			}
			return new vliw(System.Math.Max(i1.minimum, i2.minimum), System.Math.Min(i1.maximum, i2.maximum));
		}

		[NotNull]
		public static vliw xliy([NotNull] vliw i1, [NotNull] vliw i2) {
			return new vliw(System.Math.Min(i1.minimum, i2.minimum), System.Math.Max(i1.maximum, i2.maximum));
		}

		[NotNull]
		public static vliw LliS([NotNull] vliw interval, double value) {
			return new vliw(System.Math.Min(interval.minimum, value), System.Math.Max(interval.maximum, value));
		}

		/// <summary>
		/// Gap between the intervals, e.g. [0,3] and [7,9] give [3,7]; null when they share more
		/// than a point, while touching gives a zero-length gap.
		/// </summary>
		[CanBeNull]
		public static vliw Dli4([NotNull] vliw i1, [NotNull] vliw i2) {
			double smallerMaximum = System.Math.Min(i1.maximum, i2.maximum);
			double largerMinimum = System.Math.Max(i1.minimum, i2.minimum);
			if (smallerMaximum > largerMinimum) {
				return null;
			} else {
				return new vliw(smallerMaximum, largerMinimum);
			}
		}

		[NotNull]
		public static vAxE gliQ([NotNull] vliw horizontal, [NotNull] vliw vertical) {
			return new vAxE(horizontal.minimum, vertical.minimum, horizontal.lj5o, vertical.lj5o);
		}

		/// <summary>
		/// Both ends must compare equal through Compare and the runtime types must match; rYl0 is
		/// the tolerant check.
		/// </summary>
		public override bool Equals(object obj) {
			if (this != obj) {
				if (obj == null) {
					return false;
				} else if (GetType() == obj.GetType()) {
					vliw other = (vliw)obj;
					return Compare(other.maximum, this.maximum) == 0 && Compare(other.minimum, this.minimum) == 0;
				} else {
					return false;
				}
			} else {
				return true;
			}
		}

		/// <summary>
		/// A zero end contributes 0 without calling gqw7.f; each 64-bit value is folded by XOR of
		/// its halves and the two are combined with factor 31.
		/// </summary>
		public override int GetHashCode() {
			long maximumBits;
			long minimumBits;
			if (minimum != 0.0) {
				minimumBits = gqw7.f(minimum);
			} else {
				minimumBits = 0L;
			}
			int hash = (int)(minimumBits ^ minimumBits >> 32);
			if (maximum != 0.0) {
				maximumBits = gqw7.f(maximum);
			} else {
				maximumBits = 0L;
			}
			hash = 31 * hash + (int)(maximumBits ^ maximumBits >> 32);
			return hash;
		}

		private static int Compare(double first, double second){
			return Mqfm.a(first, second);
		}
	}
}
