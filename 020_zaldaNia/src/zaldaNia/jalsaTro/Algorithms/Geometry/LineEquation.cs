using System;




namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	
	
	/// <summary> Represents a line that is defined by the equation
	/// <em>ax + by + c = 0</em>, where 
	/// <em>a</em>, <em>b</em>, and <em>c</em> are real numbers.
	/// </summary>
	public class LineEquation
	{
		private double coefficientA;
		private double coefficientB;
		private double constant;
		
		public LineEquation(Point2D p1, Vector2D v) : this(p1, Vector2D.Add(p1, v))
		{
		}
		
		/// <summary> Returns the value of the <c>CoefficientA</c> (X multiplier) property </summary>
		virtual public double CoefficientA
		{
			get
			{
				return coefficientA;
			}
			
		}
		/// <summary> Returns the value of the <c>CoefficientB</c> (Y multiplier) property </summary>
		virtual public double CoefficientB
		{
			get
			{
				return coefficientB;
			}
			
		}
		/// <summary> Returns the value of the <c>Constant</c> property </summary>
		virtual public double Constant
		{
			get
			{
				return constant;
			}
			
		}
		
		/// <summary>
		/// This is an absolute tolerance, so it does not scale with coordinate size.
		/// </summary>
		private const double Epsilon = 0.00001;
		
		/// <summary> Constructs a line that passes through the given points.</summary>
		/// <param name="p1">first point
		/// </param>
		/// <param name="p2">second point
		/// </param>
		public LineEquation(Point2D p1, Point2D p2)
		{
			
			// X values closer than Epsilon count as a vertical line, which avoids dividing by a
			// near-zero width.
			if (AreEqual(p1.X, p2.X))
			{
				//vertical line
				coefficientA = 1;
				coefficientB = 0;
				constant = - p1.X;
			}
			else
			{
				//all other cases
				coefficientB = - 1;
				// A non-vertical line is stored as y = gradient * x + y0, so b is always -1 here.
				// For example, (0,1) and (2,5) give a = 2, b = -1, c = 1.
				double gradient = (p2.Y - p1.Y) / (p2.X - p1.X);
				double y0 = p1.Y - p1.X * gradient;
				coefficientA = gradient;
				constant = y0;
			}
		}
		
		/// <summary> Returns the representation of this object as a human readable</summary>
		/// <returns> String with classname and members.
		/// </returns>
		public override System.String ToString()
		{
			return "a: " + this.coefficientA + " b: " + this.coefficientB + " c: " + constant;
		}
		
		/// <summary> Determines the point of the Line at the X-value of the given point</summary>
		public virtual Point2D GetPointAtX(Point2D p)
		{
			//line is x = const, so no y-value may be calculated
			if (IsZero(this.coefficientB))
			{
				// Returns null for a vertical line. Callers must handle null.
				return null;
			}
			//otherwise
			double x = (- this.coefficientA * p.X - constant) / this.coefficientB;
			return new Point2D(p.X, x);
		}
		
		/// <summary> Determines the point of the Line at the Y-value of the given point</summary>
		public virtual Point2D GetPointAtY(Point2D p)
		{
			//the line is a horizontal line, no x-value may be computed for this Y
			if (IsZero(this.coefficientA))
			{
				// Returns null for a horizontal line. Callers must handle null.
				return null;
			}
			else
			{
				//otherwise
				double y = (- this.coefficientB * p.Y - constant) / this.coefficientA;
				return new Point2D(y, p.Y);
			}
		}
		
		public static Point2D Intersect(LineEquation l1, LineEquation l2)
		{
			//parallel horizontal lines
			if (IsZero(l1.CoefficientA) && IsZero(l2.CoefficientA))
			{
				return null;
			}
			//parallel vertical lines
			if (IsZero(l1.CoefficientB) && IsZero(l2.CoefficientB))
			{
				return null;
			}
			//vertical second line: swap the lines
			if (IsZero(l2.CoefficientB))
			{
				// After the swap, l1 is the vertical line and l2 is not. With n = 0 the general
				// branch then gets w = l2.CoefficientB, which is nonzero.
				LineEquation temp = l1;
				l1 = l2;
				l2 = temp;
			}
			
			double m = l1.CoefficientA;
			double n = l1.CoefficientB;
			// The name x holds -c of l1, not a coordinate.
			double x = - l1.Constant;
			
			Point2D intersection;
			//horizontal line
			if (IsZero(m))
			{
				double y = x / n;
				// l2.CoefficientA cannot be zero here, because the check for two horizontal lines
				// has already returned.
				double x2 = (l2.Constant + l2.CoefficientB * y) / - l2.CoefficientA;
				intersection = new Point2D(x2, y);
			}
			else
			{
				//all other cases
				double w = l2.CoefficientB - l2.CoefficientA / m * n;
				//parallel lines
				if (IsZero(w))
				{
					return null;
				}
				double b = - l2.Constant - l2.CoefficientA / m * x;
				
				double y = b / w;
				// This solves m * x2 + n * y = -c for x2. m is known to be nonzero in this branch.
				double x2 = (x - y * n) / m;
				intersection = new Point2D(x2, y);
			}
			
			return intersection;
		}
		/// <summary> Determines whether the two values are equal within a small tolerance</summary>
		/// <param name="d1">value 1
		/// </param>
		/// <param name="d2">value 2
		/// </param>
		/// <returns> true if the specified double values are equal
		/// </returns>
		private static bool AreEqual(double d1, double d2)
		{
			return System.Math.Abs(d1 - d2) < Epsilon;
		}
		private static bool IsZero(double value)
		{
			return AreEqual(value, 0);
		}
	}
}
