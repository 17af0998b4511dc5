using System;
namespace zaldaNia.jalsaTro.Util.Geom
{
	/// <summary>
	/// Represents a rectangle in double precision.
	/// To represent a rectangle in integer precision use the <seealso cref="Rectangle"/> class.
	/// </summary>
	public abstract class RectangleBase : System.ICloneable
	{
		/// <summary>
		/// Sets the location and size of the rectangle to the supplied values.
		/// </summary>
		public abstract void SetRect(double x, double y, double width, double height);

		/// <summary>
		/// Returns the intersection of this rectangle with the specified rectangle.
		/// </summary>
		public abstract RectangleBase GetIntersection(RectangleBase r);

		/// <summary>
		/// Returns the union of this rectangle with the specified rectangle.
		/// </summary>
		public abstract RectangleBase GetUnion(RectangleBase r);
		
		/// <seealso cref="RectangleBase.X"/>
		public abstract double X
		{
			get;
			
		}

		/// <seealso cref="RectangleBase.Y"/>
		public abstract double Y
		{
			get;
			
		}

		/// <seealso cref="RectangleBase.Width"/>
		public abstract double Width
		{
			get;
			
		}

		/// <seealso cref="RectangleBase.Height"/>
		public abstract double Height
		{
			get;
			
		}

		/// <summary>
		/// Returns whether the rectangle contains no points.
		/// <p>
		/// This method is equivalent to a <c>Width &lt;= 0.0 || Height &lt;= 0.0</c>.
		/// </p>
		/// </summary>
		public abstract bool Empty
		{
			get;
		}

		/// <summary>
		/// Creates a deep copy of the rectangle.
		/// </summary>
		public abstract object Clone();

		protected RectangleBase()
		{
		}

		/// <summary>
		/// Returns the bounding rectangle.
		/// </summary>
		/// <value> the enclosing rectangle of this rectangle.
		/// </value>
		/// <remarks>
		/// Returns a rectangle whose <c>X</c>, <c>Y</c>, <c>Width</c>, and <c>Height</c>
		/// properties are the same as this <c>Rectangle</c>.
		/// </remarks>
		public virtual RectangleBase Frame
		{
			get
			{
				return new Double(X, Y, Width, Height);
			}
			
			set
			{
				SetRect(value.X, value.Y, value.Width, value.Height);
			}
			
		}

		/// <summary>
		/// Sets the location and size of the rectangle using two opposite corner points.
		/// </summary>
		/// <param name="x1">the <c>X</c> value of the first corner point</param>
		/// <param name="y1">the <c>Y</c> value of the first corner point</param>
		/// <param name="x2">the <c>X</c> value of the second corner point</param>
		/// <param name="y2">the <c>Y</c> value of the second corner point</param>
		public virtual void SetFrameFromDiagonal(double x1, double y1, double x2, double y2)
		{
			// Min and max sort the two corners, so any pair of opposite corners, in any order,
			// gives a non-negative width and height.
			double sX = Math.Min(x1, x2);
			double sY = Math.Min(y1, y2);
			double tX = Math.Max(x1, x2);
			double tY = Math.Max(y1, y2);
			SetRect(sX, sY, tX - sX, tY - sY);
		}

		/// <summary>
		/// Sets the location and size of the rectangle using two opposite corner points.
		/// </summary>
		/// <param name="p1">the first corner point</param>
		/// <param name="p2">the second corner point</param>
		public virtual void SetFrameFromDiagonal(AbstractPoint p1, AbstractPoint p2)
		{
			SetFrameFromDiagonal(p1.X, p1.Y, p2.X, p2.Y);
		}

		/// <summary>
		/// Sets the location and size of the rectangle using a center point and one corner.
		/// </summary>
		/// <param name="centerX">the <c>X</c> value of the center point of the rectangle</param>
		/// <param name="centerY">the <c>Y</c> value of the center point of the rectangle</param>
		/// <param name="cornerX">the <c>X</c> value of the corner point</param>
		/// <param name="cornerY">the <c>Y</c> value of the corner point</param>
		public virtual void SetFrameFromCenter(double centerX, double centerY, double cornerX, double cornerY)
		{
			// The size is twice the center-to-corner distance. Center 10 and corner 4 give width
			// 12 starting at 4; center 10 and corner 16 give -12, which is flipped to 12, and x
			// becomes 16 - 12 = 4. Either way the rectangle spans 4 to 16.
			double h2 = (centerX - cornerX) * 2;
			double v2 = (centerY - cornerY) * 2;
			// A negative span means the corner lies right of (or below) the center, so the origin
			// is taken from the far side of the corner instead of the corner itself.
			if (h2 < 0)
			{
				h2 = -h2;
				centerX = cornerX - h2;
			}
			else
			{
				centerX = cornerX;
			}
			if (v2 < 0)
			{
				v2 = -v2;
				centerY = cornerY - v2;
			}
			else
			{
				centerY = cornerY;
			}
			SetRect(centerX, centerY, h2, v2);
		}

		/// <summary>
		/// Sets the location and size of the rectangle using a center point and one corner.
		/// </summary>
		/// <param name="center">the center point of the rectangle</param>
		/// <param name="corner">the corner point of the rectangle</param>
		public virtual void SetFrameFromCenter(AbstractPoint center, AbstractPoint corner)
		{
			SetFrameFromCenter(center.X, center.Y, corner.X, corner.Y);
		}

		/// <summary>
		/// Sets the location and size of the rectangle. The rectangle will have the 
		/// specified upper left corner and the specified width and height.
		/// </summary>
		/// <param name="x">the <c>X</c> value of the new upper left corner of the new rectangle</param>
		/// <param name="y">the <c>Y</c> value of the new upper left corner of the new rectangle</param>
		/// <param name="width">the specified width of the new rectangle</param>
		/// <param name="height">the specified height of the new rectangle</param>
		public virtual void SetFrame(double x, double y, double width, double height)
		{
			SetRect(x, y, width, height);
		}
		
		/// <summary>Sets the values form the specified rectangle. Equivalent to SetFrame(r.x, r.y, r.width, r.height).</summary>
		public virtual RectangleBase Rect
		{
			set
			{
				SetRect(value.X, value.Y, value.Width, value.Height);
			}
			
		}
		
		/// <summary>
		/// Calculates the intersection of two rectangles.
		/// </summary>
		public static void Intersect(RectangleBase src1, RectangleBase src2, RectangleBase dst)
		{
			// There is no emptiness check. Disjoint inputs yield a negative width or height, which
			// makes dst report Empty. For example, [0,5) and [10,15) give x 10 and mx 5, so the
			// width is -5.
			double x  = Math.Max(src1.X, src2.X);
			double y = Math.Max(src1.Y, src2.Y);
			double mx = Math.Min(src1.MaxX, src2.MaxX);
			double my = Math.Min(src1.MaxY, src2.MaxY);
			// All four source values are read before dst is written, so dst may be the same object
			// as src1 or src2.
			dst.SetFrame(x, y, mx - x, my - y);
		}

		/// <summary>
		/// Calculates the union of two rectangles.
		/// </summary>
		public static void Union(RectangleBase src1, RectangleBase src2, RectangleBase dst)
		{
			// An empty source is ignored rather than stretching the union toward its coordinates.
			// If both are empty, dst takes src2's values.
			if (src1.Empty)
			{
				dst.SetFrame(src2.X, src2.Y, src2.Width, src2.Height);
				return;
			}
			else if (src2.Empty)
			{
				dst.SetFrame(src1.X, src1.Y, src1.Width, src1.Height);
				return;
			}
			// As in Intersect, every source value is read before the write, so Add(RectangleBase)
			// can pass this as both a source and the destination.
			double x = Math.Min(src1.X, src2.X);
			double y = Math.Min(src1.Y, src2.Y);
			double x2 = Math.Max(src1.MaxX, src2.MaxX);
			double y2 = Math.Max(src1.MaxY, src2.MaxY);
			dst.SetFrame(x, y, x2 - x, y2 - y);
		}

		/// <summary>
		/// Determines whether this Rectangle intersects a line segment.
		/// </summary>
		/// <param name="x1">x-location of the first endpoint of the line segment.</param>
		/// <param name="y1">y-location of the first endpoint of the line segment.</param>
		/// <param name="x2">x-location of the second endpoint of the line segment.</param>
		/// <param name="y2">y-location of the second endpoint of the line segment.</param>
		public virtual bool IntersectsLine(double x1, double y1, double x2, double y2)
		{
			// An empty rectangle intersects no segment, even one that passes through its location.
			if (Empty)
			{
				return false;
			}
			double ochHaupt = X;
			double oeuhHaupt = Y;
			double ochNeben = MaxX;
			double oeuhNeben = MaxY;
			return ClipLine(ochHaupt, oeuhHaupt,
			                ochNeben, oeuhNeben, x1,
			                y1, x2, y2);
		}
		
		/// <summary>
		/// Cohen-Sutherland test. It returns true if the segment from (x1,y1) to (x2,y2) touches
		/// the closed box [minX,maxX] x [minY,maxY]. Only the first endpoint is moved, and the
		/// passed values are locals, so the caller sees no change.
		/// </summary>
		internal static bool ClipLine
			(double minX, double minY,
			 double maxX, double maxY,
			 double x1, double y1,
			 double x2, double y2)
		{
			int och1 = ComputeOutCode(minX, minY, maxX, maxY, x1, y1);
			// An endpoint inside the box settles the question at once, so the second out-code is
			// computed only when needed.
			if (och1 == 0)
			{
				return true;
			}
			int och2 = ComputeOutCode(minX, minY, maxX, maxY, x2, y2);
			if (och2 == 0)
			{
				return true;
			}
			while (och1 != 0)
			{
				// A bit shared by both codes means both endpoints are beyond the same edge, so the
				// segment cannot reach the box.
				if ((och1 & och2) != 0)
				{
					return false;
				}
				// When an x bit is set for point 1 but not for point 2, x1 and x2 differ. The
				// division below therefore never divides by zero: a shared bit would already have
				// returned false. The same holds for y in the other branch.
				if ((och1 & 3) != 0)
				{
					// Y-intersect 
					double edge = (((och1 & 2) == 0)?minX:maxX);
					y1 += (edge - x1) * (y2 - y1) / (x2 - x1);
					x1 = edge;
				}
				else
				{
					// X-intersect 
					double edge = (((och1 & 8) == 0)?minY:maxY);
					x1 += (edge - y1) * (x2 - x1) / (y2 - y1);
					y1 = edge;
				}
				// Each pass moves point 1 onto a box edge along the segment. Each pass clears at
				// least one out-code bit, so the loop ends after a few iterations.
				och1 = ComputeOutCode(minX, minY, maxX, maxY, x1, y1);
			}
			return true;
		}

		/// <summary>
		/// Out-code bits: 1 = left of minX, 2 = right of maxX, 4 = above minY, 8 = below maxY. The
		/// box is closed, so a point exactly on an edge gets code 0.
		/// </summary>
		internal static int ComputeOutCode
			(double minX, double minY,
			 double maxX, double maxY,
			 double x, double y)
		{
			int och1 = 0;
			if (x < minX)
			{
				och1 = 1;
			}
			else if (x > maxX)
			{
				och1 = 2;
			}
			if (y < minY)
			{
				och1 |= 4;
			}
			else if (y > maxY)
			{
				och1 |= 8;
			}
			return och1;
		}

		
		/// <summary>
		/// Determines whether the rectangle contains the specified point.
		/// </summary>
		/// <param name="x">
		/// the x-value of the point.
		/// </param>
		/// <param name="y">
		/// the y-value of the point.
		/// </param>
		public virtual bool Contains(double x, double y)
		{
			// Half-open test: the left and top edges are inside, the right and bottom edges are
			// not. For (0,0,10,10), (0,0) is contained but (10,5) is not.
			return Empty == false &&
			       x >= MinX &&
			       x < MaxX && 
			       y >= MinY && 
			       y < MaxY;
		}

		/// <summary>
		/// Determines whether the rectangle intersects the specified rectangle.
		/// </summary>
		/// <param name="x">x-value of upper left corner of the specified rectangle.</param>
		/// <param name="y">y-value of upper left corner of the specified rectangle.</param>
		/// <param name="width">width of the specified rectangle.</param>
		/// <param name="height">height of the specified rectangle.</param>
		public virtual bool IntersectsRect(double x, double y, double width, double height)
		{
			// Strict comparisons, so rectangles that only share an edge do not intersect. An empty
			// argument (width or height <= 0) never intersects.
			return Empty == false &&
				width > 0 &&
				height > 0 &&
				x < MaxX && 
			    y < MaxY && 
			    X < x+width && 
			    Y < y+height;
		}

		/// <summary>
		/// Determines whether the rectangle contains the specified rectangle.
		/// </summary>
		/// <param name="x">x-value of upper left corner of the specified rectangle.</param>
		/// <param name="y">y-value of upper left corner of the specified rectangle.</param>
		/// <param name="width">width of the specified rectangle.</param>
		/// <param name="height">height of the specified rectangle.</param>
		public virtual bool Contains(double x, double y, double width, double height)
		{
			// Unlike the point test, the right and bottom edges count here, so a rectangle equal
			// to this one is contained. An empty argument is never contained.
			return Empty == false &&
				width > 0 && 
				height > 0 &&
				X <= x && 
				Y <= y && 
				x + width <= MaxX && 
				y + height <= MaxY;
		}

		/// <summary> Adds a point, specified by the double precision arguments
		/// <c>px</c> and <c>py</c>, to this <c>Rectangle</c>.
		/// The resulting <c>Rectangle</c> is the smallest
		/// <c>Rectangle</c> that contains both the original
		/// <c>Rectangle</c> and the specified point.
		/// <p>
		/// After adding a point, a call to <c>contains(double, double)</c>
		/// with the added point as an argument does not necessarily
		/// return <c>true</c>. The <c>contains</c> method does not
		/// return <c>true</c> for points on the right or bottom
		/// edges of a rectangle.  Therefore, if the added point falls
		/// on the right or bottom edge of the enlarged rectangle,
		/// <c>contains(x,y)</c> for that point returns <c>false</c>.
		/// </p>
		/// </summary>
		/// <param name="px">
		/// the x-coordinate of the new point.
		/// </param>
		/// <param name="py">
		/// the y-coordinate of the new point.
		/// </param>
		/// <seealso cref="RectangleBase.Add(double, double)"/>
		public virtual void Add(double px, double py)
		{
			// The point is merged as a zero-size box. Because Contains is half-open, a point that
			// becomes the new MaxX or MaxY is not reported as contained.
			double x1 = Math.Min(X, px);
			double y1 = Math.Min(Y, py);
			double x2 = Math.Max(MaxX, px);
			double y2 = Math.Max(MaxY, py);
			SetFrame(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>Adds the rectangle <e>r</e> to this Rectangle.</summary>
		/// <seealso cref="RectangleBase.Add(double, double)"/>
		public virtual void Add(RectangleBase r)
		{
			// This rectangle is both a source and the destination, which Union allows. An empty r
			// leaves this rectangle unchanged.
			Union(this, r, this);
		}

		public override int GetHashCode()
		{
			// Combines the same four values that Equals compares, so equal rectangles hash equally
			// across subclasses.
			int hash = 23;
			hash = (37 * hash) + AbstractPoint.DoubleHash(X);
			hash = (37 * hash) + AbstractPoint.DoubleHash(Y);
			hash = (37 * hash) + AbstractPoint.DoubleHash(Width);
			hash = (37 * hash) + AbstractPoint.DoubleHash(Height);
			return hash;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			// Any RectangleBase subclass with equal X, Y, Width and Height counts as equal, so a
			// Double and an integer Rectangle with the same values compare equal.
			if (obj is RectangleBase)
			{
				RectangleBase r = (RectangleBase)obj;
				return (r.X == X) && (r.Y == Y) && (r.Width == Width) && (r.Height == Height);
			}
			return false;
		}

		/// <summary>
		/// Determines whether the rectangle entirely contains the specified rectangle.
		/// </summary>
		public virtual bool Contains(RectangleBase rect)
		{
			// The emptiness check is repeated in the four-argument overload, so an empty rect is
			// never contained.
			return !rect.Empty && Contains(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Determines whether the rectangle intersects the specified rectangle.
		/// </summary>
		public virtual bool IntersectsRect(RectangleBase rect)
		{
			return !rect.Empty && IntersectsRect(rect.X, rect.Y, rect.Width, rect.Height);
		}
		
		/// <summary>
		/// Returns the double value of the smallest x-coordinate 
		/// that is contained within the rectangle.
		/// </summary>
		public virtual double MinX
		{
			get
			{
				return X;
			}
			
		}

		/// <summary>
		/// Returns the double value of the smallest y-coordinate 
		/// that is contained within the rectangle.
		/// </summary>
		public virtual double MinY
		{
			get
			{
				return Y;
			}
			
		}

		/// <summary>
		/// Returns the double value of the smallest x-coordinate 
		/// that is not contained within the rectangle.
		/// </summary>
		public virtual double MaxX
		{
			get
			{
				// This is the exclusive right bound that Contains(double, double) compares with <.
				return X + Width;
			}
			
		}

		/// <summary>
		/// Returns the double value of the smallest y-coordinate 
		/// that is not contained within the rectangle.
		/// </summary>
		public virtual double MaxY
		{
			get
			{
				return Y + Height;
			}
			
		}

		/// <summary>
		/// Returns the double value of the x-coordinate of the center point of the rectangle.
		/// </summary>
		public virtual double CenterX
		{
			get
			{
				// Computed from the bounds, so subclasses that override MinX or MaxX get a
				// consistent center.
				return (MinX+MaxX) * 0.5;
			}
			
		}

		/// <summary>
		/// Returns the double value of the y-coordinate of the center point of the rectangle.
		/// </summary>
		public virtual double CenterY
		{
			get
			{
				return (MinY+MaxY) * 0.5;
			}
			
		}
		
		public override string ToString()
		{
			return GetType().FullName + "[x=" + X + ",y=" + Y + ",width=" + Width + ",height=" + Height + ']';
		}

		/// <summary>
		/// Standard double precision <seealso cref="RectangleBase"/> class.
		/// </summary>
		/// <seealso cref="Rectangle"/>
		public sealed class Double : RectangleBase
		{
			/// <summary>The X coordinate of the origin.</summary>
			internal double x;
			
			/// <summary>The Y coordinate of the origin.</summary>
			internal double y;
			
			/// <summary>The width of the bounding rectangle.</summary>
			internal double width;
			
			/// <summary>The height of the bounding rectangle.</summary>
			internal double height;

			/// <summary>
			/// Constructs a <c>Double</c>
			/// object and initializes it to the specified
			/// location, width, and height.
			/// </summary>
			/// <param name="x">
			/// the x coordinate of the upper-left corner of 
			/// the newly constructed rectangle.
			/// </param>
			/// <param name="y">
			/// the y coordinate of the upper-left corner of 
			/// the newly constructed rectangle.
			/// </param>
			/// <param name="width">
			/// the width of the newly constructed rectangle.
			/// </param>
			/// <param name="height">
			/// the height of the newly constructed rectangle.
			/// </param>
			public Double(double x, double y, double width, double height)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
			}

			/// <summary>
			/// Constructs a new rectangle, initialized to 
			/// location (0,&nbsp;0) and size (0,&nbsp;0).
			/// </summary>
			/// <seealso cref="RectangleBase"/>
			public Double()
			{
			}
			
			/// <summary>
			/// Sets the location and size of the rectangle to the supplied 
			/// values.
			/// </summary>
			/// <param name="x">the X coordinate of the origin</param>
			/// <param name="y">the Y coordinate of the origin</param>
			/// <param name="width">the width of the bounding rectangle</param>
			/// <param name="height">the height of the bounding rectangle</param>
			public override void SetRect(double x, double y, double width, double height)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
			}

			/// <seealso cref="RectangleBase.SetFrame(double, double, double, double)"/>
			public override void SetFrame(double x, double y, double width, double height)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
			}
			
			/// <seealso cref="RectangleBase.Frame"/>
			public override RectangleBase Frame
			{
				set
				{
					x = value.X;
					y = value.Y;
					width = value.Width;
					height = value.Height;
				}
				
			}

			/// <summary>
			/// Determines whether the rectangle intersects the specified rectangle.
			/// </summary>
			/// <param name="x">x-value of upper left corner of the specified rectangle.</param>
			/// <param name="y">y-value of upper left corner of the specified rectangle.</param>
			/// <param name="width">width of the specified rectangle.</param>
			/// <param name="height">height of the specified rectangle.</param>
			public override bool IntersectsRect(double x, double y, double width, double height)
			{
				// Same strict test as the base class, read directly from the fields. Touching
				// edges do not intersect.
				return Empty == false &&
					width > 0 &&
					height > 0 &&
					this.x < x+width && 
					this.y < y+height && 
					this.x + this.width > x && 
					this.y + this.height > y;
			}
		
			/// <seealso cref="RectangleBase.GetIntersection(RectangleBase)"/>
			public override RectangleBase GetIntersection(RectangleBase r)
			{
				// A new Double is the destination, so neither operand is modified.
				RectangleBase dst = new Double();
				Intersect(this, r, dst);
				return dst;
			}

			/// <seealso cref="RectangleBase.GetUnion(RectangleBase)"/>
			public override RectangleBase GetUnion(RectangleBase r)
			{
				RectangleBase dst = new Double();
				Union(this, r, dst);
				return dst;
			}

			/// <seealso cref="RectangleBase.X"/>
			public override double X
			{
				get
				{
					return x;
				}
				
			}
			
			/// <seealso cref="RectangleBase.Y"/>
			public override double Y
			{
				get
				{
					return y;
				}
				
			}
			
			/// <seealso cref="RectangleBase.Width"/>
			public override double Width
			{
				get
				{
					return width;
				}
				
			}
			
			/// <seealso cref="RectangleBase.Height"/>
			public override double Height
			{
				get
				{
					return height;
				}
				
			}

			/// <seealso cref="RectangleBase.Empty"/>
			public override bool Empty
			{
				get
				{
					// Zero or negative width or height means the rectangle contains no points. A
					// default-constructed Double is therefore Empty.
					return width <= 0 || height <= 0;
				}
				
			}

			/// <seealso cref="RectangleBase.MaxX"/>
			public override double MaxX
			{
				get
				{
					return x + width;
				}
				
			}
			
			/// <seealso cref="RectangleBase.MaxY"/>
			public override double MaxY
			{
				get
				{
					return y + height;
				}
				
			}

			/// <seealso cref="RectangleBase.CenterX"/>
			public override double CenterX
			{
				get
				{
					// Equal to (MinX+MaxX)/2 for this class. For example, x 4 and width 12 give
					// 10.
					return x + width * 0.5;
				}
				
			}

			/// <seealso cref="RectangleBase.CenterY"/>
			public override double CenterY
			{
				get
				{
					return y + height * 0.5;
				}
				
			}

			/// <summary>
			/// Returns the bounding box of this rectangle.
			/// </summary>
			/// <value> a new <seealso cref="Double"/> object that is the bounding box of this
			/// <seealso cref="Double"/> object.
			/// </value>
			public RectangleBase Bounds2D
			{
				get
				{
					return new Double(x, y, width, height);
				}
				
			}

			/// <seealso cref="RectangleBase.Clone"/>
			public override object Clone()
			{
				return new Double(x, y, width, height);
			}
			
			public override bool Equals(object obj)
			{
				// Unlike the base class, there is no reference shortcut, but the result is the
				// same, because an object always has equal values to itself.
				if (obj is RectangleBase)
				{
					RectangleBase r = (RectangleBase) obj;
					return r.X == X && r.Y == Y && r.Width == Width && r.Height == Height;
				}
				return false;
			}
		}
	}
}
