namespace zaldaNia.Canvas.Geometry {
	using System;
	using System.Windows;

	using zaldaNia.Support;
	
	/// <summary>
	/// A rectangular shape with an anchor point and an up vector.
	/// </summary>
	/// <remarks>The rectangle consists of the anchor point, width, height
	/// and the up vector.
	///</remarks>
	public sealed class OrientedRectangle : IOrientedAnchor, System.ICloneable
	{
		/// <summary>
		/// The anchor and size are held by reference; the IPoint/ISize overloads keep the caller's
		/// instances, so later changes to them show through this rectangle.
		/// </summary>
		private readonly IPoint anchor;
		private readonly ISize size;
		private readonly double upX;
		private readonly double upY;
		
		/// <summary>
		/// Creates a rectangle with the specified parameters that uses the given instances.
		/// The up vector is (0, -1).
		/// </summary>
		/// <param name="anchor">the new anchor location of the rectangle
		/// </param>
		/// <param name="size">the new size of the rectangle</param>
		/// <returns>a new rectangle instance</returns>
		public static IOrientedAnchor CreateWithUp(IPoint anchor, ISize size) {
			// (0, -1) points toward negative y, the usual up direction for a rectangle that is not
			// rotated.
			return new OrientedRectangle(anchor, size, 0, -1);
		}
		
		/// <summary>
		/// Creates a rectangle with the specified parameters that uses the given instances.
		/// </summary>
		/// <param name="anchor">the new anchor location of the rectangle
		/// </param>
		/// <param name="size">the new size (w, h) of the rectangle</param>
		/// <param name="upX">the new up vector x value</param>
		/// <param name="upY">the new up vector y value</param>
		/// <returns>a new rectangle instance</returns>
		public static IOrientedAnchor CreateWithUp(IPoint anchor, ISize size, double upX, double upY) {
			return new OrientedRectangle(anchor, size, upX, upY);
		}

		/// <summary>
		/// Creates a rectangle with the values of the specified parameters.
		/// The up vector is (0, -1).
		/// </summary>
		/// <param name="anchor">the new anchor location of the rectangle
		/// </param>
		/// <param name="size">the new size of the rectangle</param>
		/// <returns>a new rectangle instance</returns>
		public static IOrientedAnchor Create(IPoint anchor, ISize size)
		{
			// Unlike CreateWithUp, this overload copies the coordinates into new instances, so
			// later changes to the arguments do not affect the rectangle.
			return new OrientedRectangle(anchor.X, anchor.Y, size.Width, size.Height, 0, -1);
		}
		
		/// <summary>
		/// Creates a rectangle with the values of the specified parameters.
		/// </summary>
		/// <param name="anchor">the new anchor location of the rectangle
		/// </param>
		/// <param name="size">the new size (w, h) of the rectangle</param>
		/// <param name="upX">the new up vector x value</param>
		/// <param name="upY">the new up vector y value</param>
		/// <returns>a new rectangle instance</returns>
		public static IOrientedAnchor Create(IPoint anchor, ISize size, double upX, double upY)
		{
			return new OrientedRectangle(anchor.X, anchor.Y, size.Width, size.Height, upX, upY);
		}
		
		/// <summary>
		/// Initializes this instance with the specified parameters.
		/// </summary>
		/// <param name="anchor">the new anchor location of the rectangle</param>
		/// <param name="size">the new size (w, h) of the rectangle</param>
		/// <param name="upX">the new up vector x value</param>
		/// <param name="upY">the new up vector y value</param>
		public OrientedRectangle(IPoint anchor, ISize size, double upX, double upY)
		{
			this.anchor = anchor;
			this.size = size;
			this.upX = upX;
			this.upY = upY;
		}
		
		/// <summary>
		/// Initializes this instance with the specified parameters.
		/// </summary>
		/// <param name="anchorX">Declares the x coordinate of the rectangles anchor point.</param>
		/// <param name="anchorY">Declares the y coordinate of the rectangles anchor point.</param>
		/// <param name="width">The new width of the rectangle.</param>
		/// <param name="height">The new height of the rectangle.</param>
		/// <param name="upX">the x part of the up vector.</param>
		/// <param name="upY">the y part of the up vector.</param>
		public OrientedRectangle(double anchorX, double anchorY, double width, double height, double upX, double upY)
		{
			// Fresh Point and Size instances are created here, so this rectangle owns its anchor
			// and size.
			this.anchor = new Point(anchorX, anchorY);
			this.size = new Size(width, height);
			this.upX = upX;
			this.upY = upY;
		}

		/// <summary>
		/// x coordinate of the anchor.
		/// </summary>
		public double AnchorX {
			get {
				return anchor.X;
			}
		}

		/// <summary>
		/// y coordinate of the anchor.
		/// </summary>
		public double AnchorY {
			get {
				return anchor.Y;
			}
		}

		/// <summary>
		/// The x component of the up vector, stored exactly as given; it is never normalized here.
		/// </summary>
		public double UpX {
			get {
				return upX;
			}
		}

		/// <summary>
		/// The y component of the up vector, stored exactly as given; it is never normalized here.
		/// </summary>
		public double UpY {
			get {
				return upY;
			}
		}
		
		/// <summary>
		/// Width of this rectangle.
		/// </summary>
		public double Width {
			get {
				return size.Width;
			}
		}

		/// <summary>
		/// Height of this rectangle.
		/// </summary>
		public double Height {
			get {
				return size.Height;
			}
		}

		#region Cloneable Members
		/// <summary>
		/// Creates a copy of this instance with copies of its anchor and size.
		/// </summary>
		/// <returns>
		/// a new rectangle instance.
		/// </returns>
		public object Clone() {
			// Copies the anchor and size so the clone shares no mutable state with this instance.
			return new OrientedRectangle(
				Point.Create(anchor), Size.Create(size), upX, upY);
		}
		#endregion

		/// <summary>
		/// An empty <see cref="T:zaldaNia.Canvas.Geometry.OrientedRectangle"/> instance.
		/// </summary>
		public static readonly IOrientedAnchor Empty = new OrientedRectangle(0, 0, -1, -1, 0, -1);
	}
}
