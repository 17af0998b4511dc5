namespace qAP9
{
	/// <summary>
	/// Simple implementation of a rectangle.
	/// </summary>
	/// <seealso cref="eAYX"/>
	internal class RAYx : eAYX
	{
		private double x;
		private double y;
		private double width;
		private double height;

		/// <summary> Initializes a new instance of the <code>RAYx</code> with default values.
		/// </summary>
		public RAYx()
		{
		}

		/// <summary> Initializes a new instance of the <code>RAYx</code>
		/// by copying the values from specified object.
		/// </summary> 
		/// <param name="rect">The rectangle to copy from.
		/// </param>
		public RAYx(eAYX rect) : this(rect.X, rect.Y, rect.Aj2A, rect.Vj2V)
		{
		}

		/// <summary> Initializes a new instance of the <code>RAYx</code> with specified values.
		/// </summary>
		/// <param name="x">The x-coordinate of this rectangle.
		/// </param>
		/// <param name="y">The y-coordinate of this rectangle.
		/// </param>
		/// <param name="width">The width of this rectangle.
		/// </param>
		/// <param name="height">The height of this rectangle.
		/// </param>
		public RAYx(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary> Initializes a new instance of the <code>RAYx</code> with specified values.
		/// </summary>
		/// <param name="location">The upper left corner of this rectangle.
		/// </param>
		/// <param name="size">The size of this rectangle.
		/// </param>
		public RAYx(fhpl location, Bhm5 size) : this(location.rhp3, location.LhpO, size.EhmX, size.rhmJ)
		{
		}

		/// <summary>
		/// Sets the location of the upper left corner of this rectangle.
		/// </summary> 
		/// <param name="x">The new X coordinate of this rectangle.
		/// </param>
		/// <param name="y">The new Y coordinate of this rectangle.
		/// </param>
		public virtual void Hje1(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Sets the center of this rectangle.
		/// </summary>
		public virtual void a(double x, double y)
		{
			this.x = x - width / 2;
			this.y = y - height / 2;
		}

		/// <summary>
		/// Sets the width and the height of this rectangle.
		/// </summary>
		public virtual void Mjem(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Returns the height of the rectangle.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double tjeO()
		{
			return height;
		}
		/// <summary>
		/// Sets the height of the rectangle.
		/// </summary>
		/// <param name="height"></param>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double height)
		{
			this.height = height;
		}
		/// <summary>
		/// Returns the width of the rectangle.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Hje3()
		{
			return width;
		}
		/// <summary>
		/// Sets the width of the rectangle.
		/// </summary>
		/// <param name="width"></param>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double width)
		{
			this.width = width;
		}
		/// <summary>
		/// Returns the X coordinate of the rectangle.
		/// </summary>
		public virtual double X
		{
			get
			{
				return x;
			}
		}
		/// <summary>
		/// Sets the X coordinate of the rectangle.
		/// </summary>
		/// <param name="x"></param>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(double x)
		{
			this.x = x;
		}
		/// <summary>
		/// Returns the Y coordinate of the rectangle.
		/// </summary>
		public virtual double Y
		{
			get
			{
				return y;
			}
		}
		/// <summary>
		/// Sets the Y coordinate of the rectangle.
		/// </summary>
		/// <param name="y"></param>

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(double y)
		{
			this.y = y;
		}
	}
}
