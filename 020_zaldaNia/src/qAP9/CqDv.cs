namespace qAP9
{
	/// <summary> A 2D Value class that implements an integer-precision rectangle.
	/// A rectangle is described by the coordinates of its upper left corner and its
	/// width and height.
	/// </summary>
	internal class CqDv:DqDb
	{
		/// <summary> The x coordinate of the upper left corner of this rect instance.</summary>
		internal int hqDB;
		/// <summary> The y coordinate of the upper left corner of this rect instance.</summary>
		internal int RqDE;
		/// <summary> The height of this rect instance.</summary>
		internal int VqDe;
		/// <summary> The width of this rect instance.</summary>
		internal int HqD2;
		
		public CqDv(int x, int y, int width, int height)
		{
			a(x, y, width, height);
		}
		public CqDv(int width, int height)
		{
			a(0, 0, width, height);
		}
		public CqDv(CqDv other)
		{
			a(other.hqDB, other.RqDE, other.HqD2, other.VqDe);
		}
		public CqDv():this(0, 0, 0, 0)
		{
		}
		/// <summary> Sets the size of this rectangle.
		/// The upper left corner remains the same.
		/// </summary>
		/// <param name="width">the new width of this rectangle.
		/// </param>
		/// <param name="height">the new height of this rectangle.
		/// </param>
		internal virtual void  a(int width, int height)
		{
			bjsR(hqDB, RqDE, width, height);
		}
		/// <summary> Sets the location of this rectangle to the specified integer coordinates.
		/// Only the x/y position of this rectangle is updated.
		/// The width and height remain the same.
		/// </summary>
		/// <param name="x">the x coordinate to relocate this rectangle's upper left corner to.
		/// </param>
		/// <param name="y">the y coordinate to relocate this rectangle's upper left corner to.
		/// </param>
		public virtual void  b(int x, int y)
		{
			bjsR(x, y, HqD2, VqDe);
		}
		/// <summary> Sets the bounds of this rectangle to specified coordinates.
		/// The values are converted to integers.
		/// </summary>
		/// <param name="x">the x coordinate of this rectangle's upper left corner.
		/// </param>
		/// <param name="y">the y coordinate of this rectangle's upper left corner.
		/// </param>
		/// <param name="width">the width of this rectangle.
		/// </param>
		/// <param name="height">the height of this rectangle.
		/// </param>
		public override void  bjsR(double x, double y, double width, double height)
		{
			hqDB = gqw7.a(x);
			RqDE = gqw7.a(y);
			HqD2 = gqw7.a(width);
			VqDe = gqw7.a(height);
		}
		/// <summary> Sets the bounds of this rectangle to the bounds of the specified
		/// source rectangle.
		/// </summary>
		/// <param name="other">the source rectangle whose bounds are to be set.
		/// </param>
		public virtual void  a([NotNull] CqDv other)
		{
			a(other.hqDB, other.RqDE, other.HqD2, other.VqDe);
		}
		
		/// <summary> Sets the bounds of this rectangle to specified coordinates.
		/// 
		/// </summary>
		/// <param name="x">The x coordinate of this rect instance.
		/// </param>
		/// <param name="y">The y coordinate of this rect instance.
		/// </param>
		/// <param name="width">The width of this rect instance.
		/// </param>
		/// <param name="height">The height of this rect instance.
		/// </param>
		public virtual void  a(int x, int y, int width, int height)
		{
			bjsR(x, y, width, height);
		}
		
		/// <summary> Grows this rectangle by the given amounts on each side.
		/// The center of the rectangle remains the same.
		/// </summary>
		/// <param name="horizontal">the amount to add on the left and on the right.
		/// </param>
		/// <param name="vertical">the amount to add on the top and on the bottom.
		/// </param>
		public virtual void  c(int horizontal, int vertical)
		{
			bjsR(hqDB - horizontal, RqDE - vertical, HqD2 + 2 * horizontal, VqDe + 2 * vertical);
		}
		
		/// <summary> Translates this rectangle's upper left point by the specified coordinates.
		/// Only the x/y position of this rectangle is translated.
		/// The width/height remains the same.
		/// </summary>
		/// <param name="dx">the value to translate along the x axis.
		/// </param>
		/// <param name="dy">teh value to translate along the y axis.
		/// </param>
		public virtual void  d(int dx, int dy)
		{
			bjsR(hqDB + dx, RqDE + dy, HqD2, VqDe);
		}
		
		/// <summary> Adds a point, specified by the integer arguments <code>x</code>
		/// and <code>y</code>, to the bounds of this
		/// <code>Rectangle</code>.
		/// <p>
		/// This method computes a new rectangle that represents the union
		/// of this <code>Rectangle</code> and the specified point. If
		/// the specified point lies outside this <code>Rectangle</code>
		/// then the new rectangle replaces this <code>Rectangle</code>.
		/// Otherwise this rectangle is not modified.
		/// 
		/// </summary>
		/// <param name="x">The x coordinate of the new point.
		/// </param>
		/// <param name="y">The y coordinate of the new point.
		/// </param>
		public virtual void  e(int x, int y)
		{
			Add(x, y);
		}
		/// <summary> Adds a rectangle to this
		/// <code>Rectangle</code>.  The resulting <code>Rectangle</code> is the
		/// union of the two <code>Rectangle</code> objects.
		/// <p>
		/// This method modifies the
		/// <code>Rectangle</code> object it is called on, but does not
		/// change the object passed in as a parameter.
		/// 
		/// </summary>
		/// <param name="other">the specified <code>Rectangle</code>.
		/// </param>
		public virtual void  b([NotNull] CqDv other)
		{
			DqDb.zqDM(this, other, this);
		}
		
		/// <summary> Determines whether the point (x,y) is within the bounds of this rect instance.
		/// </summary>
		/// <param name="x">coordinate of point
		/// </param>
		/// <param name="y">coordinate of point
		/// 
		/// </param>
		public virtual bool f(int x, int y)
		{
			return SjbO(x, y);
		}
		
		/// <summary> Determines whether the rectangle specified by the coordniates (x,y,width,height)
		/// is within the bounds of this rect instance.
		/// 
		/// </summary>
		/// <param name="x">The x coordinate of the rectangle.
		/// </param>
		/// <param name="y">The y coordinate of the rectangle.
		/// </param>
		/// <param name="width">the width of the rectangle.
		/// </param>
		/// <param name="height">the height of the rectangle.
		/// 
		/// </param>
		public virtual bool b(int x, int y, int width, int height)
		{
			return SjbO(x, y, width, height);
		}
		
		/// <summary> Tests if the interior of this rect instance entirely contains the
		/// specified rectangle.
		/// 
		/// </summary>
		/// <param name="other">the specified Rectangle.
		/// 
		/// </param>
		/// <returns> <code>true</code> if the interior of this rect instance
		/// entirely contains the specified Rectangle;
		/// <code>false</code> otherwise.
		/// </returns>
		public virtual bool c([NotNull] CqDv other)
		{
			return SjbO(other);
		}
		
		/// <summary> Computes the intersection of this <code>Rectangle</code> with the
		/// specified <code>Rectangle</code>. Returns a new
		/// <code>Rectangle</code> that represents the intersection of the two
		/// rectangles.
		/// If the two rectangles do not intersect, the result will be
		/// an empty rectangle.
		/// <p>
		/// This method does not modify this rectangle or the
		/// object passed in as a parameter.
		/// 
		/// </summary>
		/// <param name="r">the specified <code>Rectangle</code> to be intersected with
		/// this <code>Rectangle</code>.
		/// </param>
		/// <returns> the largest <code>Rectangle</code> contained in both the
		/// specified <code>Rectangle</code> and in
		/// this <code>Rectangle</code>.
		/// 
		/// </returns>
		[NotNull]
		public override DqDb TjsG([NotNull] DqDb r)
		{
			CqDv result = new CqDv();
			DqDb.JqDi(this, r, result);
			return result;
		}

		/// <summary> Computes the intersection of this <code>Rectangle</code> with the
		/// specified <code>Rectangle</code>. Returns a new
		/// <code>Rectangle</code> that represents the intersection of the two
		/// rectangles.
		/// If the two rectangles do not intersect, the result will be
		/// an empty rectangle.
		/// <p>
		/// This method does not modify this rectangle or the
		/// object passed in as a parameter.
		/// 
		/// </summary>
		/// <param name="other">the specified <code>Rectangle</code> to be intersected with
		/// this <code>Rectangle</code>.
		/// </param>
		/// <returns> the largest <code>Rectangle</code> contained in both the
		/// specified <code>Rectangle</code> and in
		/// this <code>Rectangle</code>.
		/// 
		/// </returns>
		[NotNull]
		public virtual CqDv d([NotNull] CqDv other)
		{
			return (CqDv) TjsG(other);
		}
		
		/// <summary> Tests if the interior of this rect instance intersects the
		/// interior of a specified Rectangle.
		/// 
		/// </summary>
		/// <param name="other">the specified Rectangle.
		/// </param>
		/// <returns> <code>true</code> if the interior of this rect instance
		/// intersects the interior of the specified Rectangle; <code>false</code>
		/// otherwise.
		/// </returns>
		public virtual bool e([NotNull] CqDv other)
		{
			return vjxN(other);
		}
		
		/// <summary> Computes the union of this rect instance with the
		/// specified <code>Rectangle</code>. Returns a new
		/// <code>Rectangle</code> that
		/// represents the union of the two rectangles.
		/// <p>
		/// This method does not modify this rectangle or the
		/// object passed in as a parameter.
		/// 
		/// </summary>
		/// <param name="r">the specified <code>Rectangle</code> to be combined with
		/// this <code>Rectangle</code>.
		/// </param>
		/// <returns> the smallest <code>Rectangle</code> containing both
		/// the specified <code>Rectangle</code> and this
		/// <code>Rectangle</code>.
		/// </returns>
		[NotNull]
		public override DqDb tjsP([NotNull] DqDb r)
		{
			CqDv result = new CqDv();
			DqDb.zqDM(this, r, result);
			return result;
		}
		
		/// <summary> Computes the union of this rect instance with the
		/// specified <code>Rectangle</code>. Returns a new
		/// <code>Rectangle</code> that
		/// represents the union of the two rectangles.
		/// <p>
		/// This method does not modify this rectangle or the
		/// object passed in as a parameter.
		/// 
		/// </summary>
		/// <param name="other">the specified <code>Rectangle</code> to be combined with
		/// this <code>Rectangle</code>.
		/// </param>
		/// <returns> the smallest <code>Rectangle</code> containing both
		/// the specified <code>Rectangle</code> and this
		/// <code>Rectangle</code>.
		/// </returns>
		[NotNull]
		public virtual CqDv f([NotNull] CqDv other)
		{
			CqDv result = (CqDv) Clone();
			DqDb.zqDM(this, other, result);
			return result;
		}

        public override bool Equals([CanBeNull] object obj)
        {
            if (obj == this)
            {
                return true;
            }
            else if (obj is DqDb)
            {
                DqDb r2 = (DqDb)obj;
                if (r2.X != X)
                    return false;
                if (r2.Y != Y)
                    return false;
                if (r2.Aj2A != Aj2A)
                    return false;
                else
                    return r2.Vj2V == Vj2V;
            }
            return false;
        }

		/// <summary> Returns the X coordinate of this Rectangle in double precision.</summary>
		public override double X
		{
			get
			{
				return hqDB;
			}
		}
		/// <summary> Returns the Y coordinate of this Rectangle in double precision.</summary>
		public override double Y
		{
			get
			{
				return RqDE;
			}
		}
		/// <summary> Returns the height of this Rectangle in double precision.</summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override double tjeO()
		{
			return VqDe;
		}
		/// <summary> Returns the width of this Rectangle in double precision.</summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override double Hje3()
		{
			return HqD2;
		}
		/// <summary> Determines whether or not this Rectangle is empty.
		/// A Rectangle whose width or height is less than or equal to
		/// zero is considered empty.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override bool ujsj()
		{
			return (HqD2 <= 0 || VqDe <= 0);
		}
		/// <summary> Returns the bounds of this <code>Rectangle</code> in
		/// <code>int</code> precision.
		/// 
		/// </summary>
		/// <returns> the bounds of this <code>Rectangle</code>.
		/// 
		/// </returns>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual CqDv a()
		{
			return new CqDv(hqDB, RqDE, HqD2, VqDe);
		}
		
		/// <summary> Returns the bounding box for this <code>Rectangle</code>.
		/// 
		/// </summary>
		/// <returns> a new rectangle with the bounds of this <code>Rectangle</code>.
		/// 
		/// </returns>
		[System.Runtime.CompilerServices.SpecialName]
		public override DqDb ajsY()
		{
			return new DqDb(X, Y, HqD2, VqDe);
		}

        /// <summary> Creates and returns a copy of this <code>Rectangle</code>.
        /// This method creates an object of the same class as this object.
        /// 
        /// </summary>
        /// <returns> A clone of this <code>Rectangle</code>.
        /// </returns>
        [NotNull]
        public override object Clone()
        {
            return new CqDv(hqDB, RqDE, HqD2, VqDe);
        }
	}
}
