/*
 * Models a 2D line as a·x + b·y + c = 0, built from two points or from a point plus a vector.
 * Callers read the coefficients, solve for the missing coordinate at a given x or y, or intersect
 * two lines. Null is returned where no unique answer exists.
 */
namespace qAP9
{
	using System;
	
	/// <summary>
	/// A 2D line.
	/// </summary>
	public class ph1F
	{
		private double coefficientA;
		private double coefficientB;
		private double coefficientC;
		
		public ph1F(
		[NotNull] fhpl p1,
		[NotNull] nhpx v)
			: this(p1, nhpx.Add(p1, v))
		{
		}
		
		public ph1F(
		[NotNull] fhpl p1,
		[NotNull] fhpl p2)
		{
			if (AreEqual(p1.X, p2.X))
			{
				coefficientA = 1;
				coefficientB = 0;
				coefficientC = -p1.X;
			}
			else
			{
				// Non-vertical lines store slope·x − y + intercept = 0; for example, points (0,1)
				// and (2,5) give a=2, b=−1, c=1.
				coefficientB = -1;
				double slope = (p2.Y - p1.Y) / (p2.X - p1.X);
				double intercept = p1.Y - p1.X * slope;
				coefficientA = slope;
				coefficientC = intercept;
			}
		}
		
		public virtual double zY6o {
			get {
				return coefficientA;
			}
		}

		public virtual double tY6X {
			get {
				return coefficientB;
			}
		}

		public virtual double OY6K {
			get {
				return coefficientC;
			}
		}

		[NotNull]
		public override System.String ToString()
		{
			return "a: " + coefficientA.ToString() + " b: " + coefficientB.ToString() + " c: " + coefficientC.ToString();
		}

		[CanBeNull]
		public virtual fhpl nY6r(
		[NotNull] fhpl p)
		{
			// Vertical lines have b near zero, so no single y exists for the given x.
			if (IsZero(coefficientB))
				return null;
			double y = (- coefficientA * p.X - coefficientC) / coefficientB;
			return new fhpl(p.X, y);
		}
			
		[CanBeNull]
		public virtual fhpl fY6t(
		[NotNull] fhpl p)
		{
			if (IsZero(coefficientA))
				return null;
			return new fhpl((- coefficientB * p.Y - coefficientC) / coefficientA, p.Y);
		}
		
		[CanBeNull]
		public static fhpl Gh1T(
		[NotNull] ph1F l1,
		[NotNull] ph1F l2)
		{
			if (IsZero(l1.zY6o) && IsZero(l2.zY6o))
			{
				// parallel
				return null;
			}
			if (IsZero(l1.tY6X) && IsZero(l2.tY6X))
			{
				// parallel
				return null;
			}
			// Makes sure l2 is not vertical, so the denominator below starts from a nonzero b2.
			if (IsZero(l2.tY6X))
			{
				// swap
				ph1F h = l1;
				l1 = l2;
				l2 = h;
			}

			double y;
			double a1 = l1.zY6o;
			double b1 = l1.tY6X;
			double c1 = - l1.OY6K;
			
			// A horizontal l1 fixes y directly; l2 then cannot be horizontal, so its a is nonzero.
			if (IsZero(a1))
			{
				y = c1 / b1;
				return new fhpl((l2.OY6K + l2.tY6X * y) / - l2.zY6o, y);
			}
			else
			{
				// Substitutes x = (c1 − b1·y)/a1 from l1 into l2 and solves for y.
				double denominator = l2.tY6X - l2.zY6o / a1 * b1;
				if (IsZero(denominator))
				{
					// parallel
					return null;
				}
				y = (- l2.OY6K - l2.zY6o / a1 * c1) / denominator;
				return new fhpl((c1 - y * b1) / a1, y);
			}
		}
		
		private static bool IsZero(double value)
		{
			return AreEqual(value, 0);
		}
		
		private static bool AreEqual(double first, double second)
		{
			return Math.Abs(first - second) < 1e-5;
		}
	}
}
