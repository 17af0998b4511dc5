/*
 * Represents a straight segment between two points and answers geometric questions about it. The
 * constructor caches slope and y-intercept for segments whose end points differ in x, and
 * GetIntersection uses these for non-vertical pairs. Vertical segments go through a separate
 * branch. Intersection with a rectangle, and point containment through a small square around the
 * point, both run through a Cohen-Sutherland style clipping test. Most comparisons use a tolerance
 * of 1e-8.
 */
using System;
namespace zaldaNia.jalsaTro.Algorithms.Geometry{
	public class LineSegment : IBoundingBoxProvider{
		/// <summary>
		/// Outcode bits for ClipTest. Left and right exclude each other, as do bottom and top, so a
		/// code holds at most one bit of each pair.
		/// </summary>
		private const sbyte LEFT = 1;
		private const sbyte RIGHT = 2;
		private const sbyte BOTTOM = 4;
		private const sbyte TOP = 8;
		private Point2D p1;
		private Point2D p2;
		// y = m*x + e ( = XOffset)
		private double scope;
		private double xOffset;

		public LineSegment( Point2D p1, Point2D p2 ) {
			this.p1 = p1;
			this.p2 = p2;
			// Exact comparison: only identical x values get the vertical markers below. A segment
			// whose x values differ by less than Epsilon counts as vertical in IsVertical but
			// still has a finite, possibly huge slope.
			if( p2.XValue != p1.XValue ) {
				this.scope = (p2.YValue - p1.YValue) / (p2.XValue - p1.XValue);
				this.xOffset = p1.YValue - p1.XValue * this.scope;
			} else {
				// Vertical segments get slope double.MaxValue when p1 is below p2 and
				// double.MinValue (the most negative double) otherwise, including when the points
				// coincide. The intercept is NaN either way.
				if( p1.YValue < p2.YValue ) {
					this.scope = Double.MaxValue;
					this.xOffset = Double.NaN;
				} else {
					this.scope = Double.MinValue;
					this.xOffset = Double.NaN;
				}
			}
		}
		/// <summary>
		/// Tolerance for the vertical, horizontal and covering tests, and half the side of the
		/// square used by Contains.
		/// </summary>
		private static double Epsilon = 0.00000001;
		public virtual bool IsVertical{
			get{
				return Math.Abs(this.FirstEndPoint.XValue - this.SecondEndPoint.XValue) < Epsilon;
			}
		}
		public virtual bool IsHorizontal{
			get{
				return Math.Abs(this.FirstEndPoint.YValue - this.SecondEndPoint.YValue) < Epsilon;
			}
		}
		public virtual Point2D FirstEndPoint{
			get{
				return this.p1;
			}
		}
		public virtual Point2D SecondEndPoint{
			get{
				return this.p2;
			}
		}
		/// <summary>
		/// True only for y strictly inside the segment's y range shrunk by Epsilon at both ends.
		/// Example: ends at y 0 and 10 accept 5 but reject 0, 10 and 1e-9, and a horizontal segment
		/// accepts no y.
		/// </summary>
		public virtual bool CoveringYCoordinate(double y) {
			if ( this.p1.YValue < this.p2.YValue ) {
				if( y > this.p1.YValue + LineSegment.Epsilon )
					return y < this.p2.YValue - LineSegment.Epsilon;
			} else {
				if( y > this.p2.YValue + LineSegment.Epsilon )
					return y < this.p1.YValue - LineSegment.Epsilon;
			}
			return false;
		}
		/// <summary>
		/// Same test along x; a vertical segment covers no x, which makes GetIntersection return
		/// null for two vertical segments.
		/// </summary>
		public virtual bool CoveringXCoordinate(double x) {
			if ( this.p1.XValue < this.p2.XValue ) {
				if( x > this.p1.XValue + LineSegment.Epsilon )
					return x < this.p2.XValue - LineSegment.Epsilon;
			} else {
				if( x > this.p2.XValue + LineSegment.Epsilon )
					return x < this.p1.XValue - LineSegment.Epsilon;
			}
			return false;
		}
		public virtual double XOffset {
			get{ 
				return this.xOffset; 				              
			}
		}
		public virtual double Scope {
			get{
				return this.scope; 
			}
		}
		public virtual double Length() {
			return this.ToVector().Length();
		}

		/// <summary>
		/// Spans the minimum to the maximum of each coordinate, so width and height are never
		/// negative, and they are zero for a vertical or horizontal segment respectively.
		/// </summary>
		public virtual RectangleD BoundingBox{
			get{			
				double right, left, bottom, top;

				if( this.p1.XValue < this.p2.XValue ) {
					left = this.p1.XValue;
				} else {
					left = this.p2.XValue;
				}

				// left = right <======> vertical line
				if( this.p1.XValue > this.p2.XValue ) {
					right = this.p1.XValue;
				} else {
					right = this.p2.XValue;
				}

				if( this.p1.YValue > this.p2.YValue ) {
					top = this.p1.YValue;
				} else {
					top = this.p2.YValue;
				}

				if( this.p1.YValue < this.p2.YValue ) {
					bottom = this.p1.YValue;
				} else {
					bottom = this.p2.YValue;
				}

				return new RectangleD( left, bottom, right-left, top-bottom );
			}
		}

		public virtual bool Intersects( RectangleD box ) {
			return LineSegment.ClipTest(
				box, this.p1.XValue, this.p1.YValue, this.p2.XValue, this.p2.YValue );
		}

		/// <summary>
		/// Tests whether the segment passes through a square of side 2*Epsilon centred on the
		/// point.
		/// </summary>
		public virtual bool Contains( Point2D point ) {
			RectangleD aux = new RectangleD(
				point.XValue - LineSegment.Epsilon,
				point.YValue - LineSegment.Epsilon,
				2*LineSegment.Epsilon,
				2*LineSegment.Epsilon );
			return LineSegment.ClipTest( aux, this.p1.XValue, this.p1.YValue, this.p2.XValue, this.p2.YValue );
		}

		/// <summary>
		/// Same test as Contains, but with the looser tolerance of 0.01 on each side of the point.
		/// </summary>
		public virtual bool Intersects( Point2D p ) {
			double epsilon = 0.01;
			RectangleD aux = new RectangleD( p.XValue - epsilon, p.YValue - epsilon, 2*epsilon, 2*epsilon );
			return LineSegment.ClipTest( aux, this.p1.XValue, this.p1.YValue, this.p2.XValue, this.p2.YValue );
		}

		public static bool ClipTest( RectangleD box, Point2D s, Point2D t ) {
			return LineSegment.ClipTest(
				box, s.XValue, s.YValue, t.XValue, t.YValue );
		}

		//See Cohen-Sutherland-Algorithm
		public static bool ClipTest( RectangleD box, double x1, double y1, double x2, double y2 ) {
            // True when the segment from (x1, y1) to (x2, y2) touches the box, edges included.
            // Point 1 is moved along the segment onto the boundary of a side it lies outside,
            // until either end is inside or both lie beyond one side. Example with box 0..10:
            // (-5,5) to (5,5) gives c0 LEFT and c1 0, so true; (-5,-5) to (-1,20) share LEFT, so
            // false.
            double left = box.X;
            double bottom = box.Y;
            double right = left + box.Width;
            double top = bottom + box.Height;
			sbyte c0 = ComputeOutCode( left, bottom, right, top, x1, y1 );
			while( c0 != 0 ) {
				sbyte c1 = ComputeOutCode( left, bottom, right, top, x2, y2 );
				if( c1 == 0 ) {
					//Second point inside
					return true;
				}
				//Both endpoints outside on the same side
				if ( (c0 & c1) != 0) {
					return false;
				}
				// The divisions are never by zero. If point 1 is outside left or right and point 2
				// lacks that bit, x2 is across that boundary from x1; the other branch holds
				// likewise for y.
				if( (c0 & (LEFT | RIGHT)) != 0 ) {
					double x = left;
					if( (c0 & RIGHT) != 0 ) {
						x = right;
					}
					y1 += (x - x1) * (y2 - y1) / (x2 - x1);
					x1 = x;
				} else {
					double y = bottom;
					if( (c0 & TOP) != 0 ) {
						y = top;
					}
					x1 += (y - y1) * (x2 - x1) / (y2 - y1);
					y1 = y;
				}
				c0 = ComputeOutCode( left, bottom, right, top, x1, y1 );
			}
			return true;
		}

		/// <summary>
		/// A point on the box edge gets no bit, so touching counts as inside.
		/// </summary>
		private static sbyte ComputeOutCode( double left, double bottom, double right, double top, double x, double y ) {
			sbyte code = 0;
			if( x < left ) {
				code = LEFT;
			} else if( x > right ) {
				code = RIGHT;
			}
			if( y < bottom ) {
				code |= BOTTOM;
			} else if( y > top ) {
				code |= TOP;
			}
			return code;
		}

		/// <summary>
		/// Returns the crossing point, or null for parallel (including collinear) or both-vertical
		/// segments, or when the crossing is not strictly inside both segments' ranges by Epsilon.
		/// A vertical segment is swapped into s1 so only one branch handles it.
		/// </summary>
		public static Point2D GetIntersection( LineSegment s1, LineSegment s2 ) {
			if( s2.IsVertical ) {
				LineSegment swap = s1;
				s1 = s2;
				s2 = swap;
			}
			if( s1.IsVertical ) {
				if( !s2.CoveringXCoordinate( s1.FirstEndPoint.XValue ) ) {
					return null;
				}
				double otherScope = s2.Scope;
				if( double.IsInfinity( otherScope ) || double.IsNaN( otherScope ) ) {
					return null;
				}
				double otherOffset = s2.XOffset;
				if( double.IsInfinity( otherOffset ) || double.IsNaN( otherOffset ) ) {
					return null;
				}
				// The y of s2 at the vertical segment's x, from y = m*x + e.
				double y = s2.XOffset + s2.Scope * s1.FirstEndPoint.XValue;
				if( s1.CoveringYCoordinate( y ) ) {
					return new Point2D( s1.FirstEndPoint.XValue, y );
				}
				return null;
			}
			double scope1 = s1.Scope;
			double scope2 = s2.Scope;
			if( scope1 == scope2 ) {
				return null;
			}
			// Solves m1*x + e1 = m2*x + e2. Example: y = x and y = -x + 2 give x = (2 - 0) / (1 +
			// 1) = 1, then y = 1.
			double x = (s2.XOffset - s1.XOffset) / (scope1 - scope2);
			if( s1.CoveringXCoordinate( x ) && s2.CoveringXCoordinate( x ) ) {
				return new Point2D( x, x * scope1 + s1.XOffset );
			}
			return null;
		}

		public virtual Vector2D ToVector() {
			return new Vector2D( this.p2, this.p1 );
		}

		public virtual LineEquation ToLineEquation() {
			return new LineEquation( this.p2, this.p1 );
		}

		public virtual double DeltaX {
			get{
				return this.p2.XValue - this.p1.XValue;
			}
		}

		public virtual double DeltaY {
			get{
				return this.p2.YValue - this.p1.YValue;
			}
		}

		public override string ToString() {
			return "SP: " + this.p1.ToString() + " TP: " + this.p2.ToString();
		}
	}
}
