using System;
namespace zaldaNia.jalsaTro.Util.Geom
{
	/// <summary>Standard integer precision <seealso cref="Rectangle"/> class.</summary>
	/// <seealso cref="RectangleBase.Double"/>
	public class Rectangle:RectangleBase
	{
		/// <summary>Int precision x-coordinate.</summary>
		internal int x;

		/// <summary>Int precision y-coordinate.</summary>
		internal int y;

		/// <summary>Int precision height of rectangle.</summary>
		internal int height;
		
		/// <summary>Int precision width of rectangle.</summary>
		internal int width;
		
		
		/// <summary>Constructs a new <c>Rectangle</c> whose top-left corner
		/// is at the specified location (X,&nbsp;Y) with the
		/// specified width and height.
		/// </summary>
		public Rectangle(int x, int y, int width, int height)
		{
			// Every constructor and setter funnels into SetRect, so the double-to-int conversion
			// happens in one place.
			SetBounds(x, y, width, height);
		}
		
		/// <summary>Constructs a new <c>Rectangle</c> form the specified width and height.</summary>
		public Rectangle(int width, int height)
		{
			SetBounds(0, 0, width, height);
		}

		/// <summary>Constructs a new <c>Rectangle</c> from the specified Rectangle.</summary>
		public Rectangle(Rectangle r)
		{
			// Copies the fields, so the new rectangle is independent of r.
			SetBounds(r.x, r.y, r.width, r.height);
		}
		
		/// <summary>Constructs an empty <c>Rectangle</c>.</summary>
		public Rectangle():this(0, 0, 0, 0)
		{
		}
		
		/// <summary>Sets width and height form the specified width and height.</summary>
		internal virtual void SetSize(int width, int height)
		{
			SetRect(X, Y, width, height);
		}
		
		/// <summary>Sets x and y form the specified x and y.</summary>
		public virtual void SetLocation(int x, int y)
		{
			SetRect(x, y, Width, Height);
		}
		
		/// <summary>Sets the values form the specified x, y, width, and height.</summary>
		public override void SetRect(double x, double y, double width, double height)
		{
			// The integer fields are filled only through ArrayFactory.AsInsets. Doubles passed
			// here, such as from SetFrame or Union, do not keep their fractional values as given.
			this.x = ArrayFactory.AsInsets(x);
			this.y = ArrayFactory.AsInsets(y);
			this.width = ArrayFactory.AsInsets(width);
			this.height = ArrayFactory.AsInsets(height);
		}
		
		/// <summary>Sets the values form the specified rectangle.</summary>
		public virtual void SetBounds(Rectangle r)
		{
			SetBounds(r.x, r.y, r.width, r.height);
		}
		
		/// <summary> Sets the values form the specified x, y, width, and height.</summary>
		/// <seealso cref="RectangleBase.SetFrame(double, double, double, double)"/>
		public virtual void SetBounds(int x, int y, int width, int height)
		{
			SetRect(x, y, width, height);
		}
		
		/// <summary>Grows this rectangle by <c>dx</c> on the left and right and by <c>dy</c> on the top and bottom.</summary>
		public virtual void Inflate(int dx, int dy)
		{
			// Grows the rectangle on both sides, so the size changes by twice the amount.
			// (10,10,5,5) inflated by 2,2 becomes (8,8,9,9). Negative values shrink it and can
			// make it Empty.
			SetRect(X - dx, Y - dy, Width + 2 * dx, Height + 2 * dy);
		}
		
		/// <summary>Moves this rectangle by the indicated values.</summary>
		public virtual void Translate(int mx, int my)
		{
			SetRect(X + mx, Y + my, Width, Height);
		}
		
		/// <summary>Adds the point <e>(px,py)</e> to this <c>Rectangle</c>.</summary>
		public virtual void Add(int px, int py)
		{
			// Delegates to the double version. The result is stored back through SetRect.
			base.Add((double) px, (double) py);
		}
		
		/// <summary>Adds the rectangle <e>r</e> to this <c>Rectangle</c>.</summary>
		public virtual void Add(Rectangle r)
		{
			// This rectangle is both a source and the destination, which Union allows. An empty r
			// leaves it unchanged.
			Union(this, r, this);
		}
		
		/// <summary>Checks whether this rectangle contains the point at <e>(px,py)</e> and returns true or false.</summary>
		public virtual bool Contains(int px, int py)
		{
			// Same half-open rule: points on the right or bottom edge are not contained.
			return base.Contains((double) px, (double) py);
		}
		
		/// <summary>Checks whether this rectangle entirely  contains the rectangle at <c>(rx,ry)</c> with width <c>rw</c> and height <c>rh</c>.</summary>
		public virtual bool Contains(int rx, int ry, int rw, int rh)
		{
			return base.Contains((double) rx, (double) ry, (double) rw, (double) rh);
		}
		
		/// <summary>Checks whether this rectangle entirely contains the specified rectangle.</summary>
		/// <seealso cref="RectangleBase.Contains(RectangleBase)"/>
		public virtual bool Contains(Rectangle r)
		{
			return base.Contains(r);
		}
		
		/// <summary>Computes the intersection of this <c>Rectangle</c> with the specified <c>Rectangle</c>.</summary>
		/// <seealso cref="RectangleBase.GetIntersection(RectangleBase)"/>
		public override RectangleBase GetIntersection(RectangleBase r)
		{
			// The destination is a Rectangle, which is what makes the cast in Intersection valid.
			Rectangle dst = new Rectangle();
			Intersect(this, r, dst);
			return dst;
		}
		
		/// <summary>Computes the intersection of this <c>Rectangle</c> with the specified <c>Rectangle</c>.</summary>
		/// <seealso cref="RectangleBase.GetIntersection(RectangleBase)"/>
		public virtual Rectangle Intersection(Rectangle r)
		{
			return (Rectangle) GetIntersection(r);
		}

		/// <summary>Determines whether this <c>Rectangle</c> and the specified <c>Rectangle</c> intersect.</summary>
		public virtual bool IntersectsRect(Rectangle r)
		{
			return base.IntersectsRect(r);
		}
		
		/// <summary>Computes the union of this <c>Rectangle</c> with the specified <c>Rectangle</c>.</summary>
		/// <seealso cref="RectangleBase.GetUnion(RectangleBase)"/>
		public override RectangleBase GetUnion(RectangleBase r)
		{
			Rectangle dst = new Rectangle();
			Union(this, r, dst);
			return dst;
		}

		/// <summary>Computes the union of this <c>Rectangle</c> with the specified <c>Rectangle</c>.</summary>
		/// <seealso cref="RectangleBase.GetUnion(RectangleBase)"/>
		public virtual Rectangle Union(Rectangle r)
		{
			// Union with an explicit destination overwrites every field of the clone, so this
			// rectangle is left unchanged.
			Rectangle dst = (Rectangle) this.Clone();
			Union(this, r, dst);
			return dst;
		}
		
		/// <summary>Checks whether two rectangles are equal.</summary>
		/// <returns> true or false depending on whether the specified object is a <c>Rectangle</c> with the same values for the x, y, width, and height fields as this <c>Rectangle</c>.</returns>
		public override bool Equals(System.Object obj)
		{
			if (this == obj)
			{
				return true;
			}
			// Compares through the double-valued properties, so this is equal to a
			// RectangleBase.Double holding the same whole numbers.
			if (obj is RectangleBase)
			{
				RectangleBase r = (RectangleBase) obj;
				return (r.X == X) && (r.Y == Y) && (r.Width == Width) && (r.Height == Height);
			}
			return false;
		}
		
		#region POLYMORPHISM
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
		
		/// <seealso cref="RectangleBase.Height"/>
		public override double Height
		{
			get
			{
				return height;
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

		/// <seealso cref="RectangleBase.Empty"/>
		public override bool Empty
		{
			get
			{
				// Zero or negative width or height means the rectangle contains no points. The
				// default constructor therefore produces an Empty rectangle.
				return Width <= 0 || Height <= 0;
			}
			
		}
		/// <summary>Returns the bounds of this Rectangle as a new Rectangle.</summary>
		public virtual Rectangle Bounds
		{
			get
			{
				return new Rectangle(x, y, width, height);
			}

		}

		/// <summary> 
		/// Returns the Bounds of this Rectangle as a double precision rectangle.
		/// </summary>
		/// <seealso cref="RectangleBase"/>
		public virtual RectangleBase Bounds2D
		{
			get
			{
				// Returns a new double rectangle, so later changes to it do not affect this
				// Rectangle.
				return new RectangleBase.Double(X, Y, Width, Height);
			}
			
		}
		#endregion
		
		/// <summary>
		/// Makes a copy of this Rectangle
		/// with the same origin point, width, and height.
		/// </summary>
		/// <returns>
		/// A copy of this Rectangle.
		/// </returns>
		/// <seealso cref="RectangleBase.Clone"/>
		public override Object Clone()
		{
			return new Rectangle(x, y, width, height);
		}
	}
}
