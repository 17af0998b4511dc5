using System;

namespace zaldaNia.Canvas.Geometry
{
	/// <summary>
	/// Immutable class that represents a 2D point with <see cref="IPoint.X"/> and <see cref="IPoint.Y"/> coordinates.
	/// </summary>
	/// <see cref="System.Windows.Point"/>
	/// <see cref="Point"/>
	public sealed class ImmutablePoint : IPoint, ICloneable {
		/// <summary>
		/// Instance with <see cref="IPoint.X"/> and <see cref="IPoint.Y"/> values of zero.
		/// </summary>
		/// <see cref="IPoint.X"/>
		/// <see cref="IPoint.Y"/>
		/// <see cref="Point.Create()"/>
		public static readonly IPoint Origin = new ImmutablePoint(0.0, 0.0);

		readonly double y;
		readonly double x;

		/// <summary>
		/// Constructs a new instance with the given coordinates.
		/// </summary>
		/// <param name="x">The <see cref="IPoint.X"/> coordinate</param>
		/// <param name="y">The <see cref="IPoint.Y"/> coordinate</param>
		public ImmutablePoint(double x, double y) {
			this.x = x;
			this.y = y;
		}

		#region Implementation of IPoint
		public double X {
			get { return x; }
		}

		public double Y {
			get { return y; }
		}
		#endregion

		/// <summary>
		/// Returns this instance, since it cannot be modified.
		/// </summary>
		public object Clone() { return this; }

		/// <summary>
		/// Returns the image to the given input.
		/// </summary>
		/// <param name="x">the <see cref="IPoint.X"/> coordinate</param>
		/// <param name="y">the <see cref="IPoint.Y"/> coordinate</param>
		/// <returns>a <see cref="IPoint"/> instance with <see cref="IPoint.X"/> and <see cref="IPoint.Y"/> values equal to the given
		/// parameters.</returns>
		/// <remarks>
		/// This factory can (should) be used to create <see cref="IPoint"/> instances since it's design allows to
		/// create lightweight and memory safing entities. Amongst others, the singleton <see cref="Origin"/>
		/// instance is returned in the case <c>x == 0.0 &amp;&amp; y == 0.0</c> is true.
		/// </remarks>
		public static IPoint Create(double x, double y) {
			// For zero coordinates the shared Origin instance is returned, so callers must not
			// compare results by reference expecting distinct objects. A value of -0.0 compares
			// equal to 0.0 and also returns Origin.
			return x == 0.0 && y == 0.0 ? Origin : new ImmutablePoint(x, y);
		}

		/// <summary>
		/// Returns the image to the given input.
		/// </summary>
		/// <param name="p">the parameter to use coordinates from</param>
		/// <returns>a <see cref="IPoint"/> instance with <see cref="IPoint.X"/> and <see cref="IPoint.Y"/> values equal to the given
		/// parameter's values.</returns>
		/// <remarks>
		/// This factory can (should) be used to create <see cref="IPoint"/> instances since it's design allows to
		/// create lightweight and memory safing entities. Amongst others, the singleton <see cref="Origin"/>
		/// instance is returned in the case the input points coordinates are zero.
		/// </remarks>
		public static IPoint Create(IPoint p) {
			// A null p throws NullReferenceException here. The values are copied, so later changes
			// to p are not seen.
			return Create(p.X, p.Y);
		}

		/// <summary>
		/// Returns the immutable given input and <b>no</b> copy.
		/// </summary>
		/// <remarks>
		/// This factory can (should) be used to create <see cref="IPoint"/> instances since it's design allows to
		/// return the input parameter without making a copy.
		/// </remarks>
		/// <param name="p">the parameter to check</param>
		/// <returns>an immutable representation of the given input points values</returns>
		/// <see cref="IPoint"/>
		public static IPoint EnsureImmutable(IPoint p) {
			// The exact type is compared, not an is-check, so subclasses of PointWrapper are
			// wrapped again. ImmutablePoint is sealed.
			Type theType = p.GetType();
			return theType == typeof(ImmutablePoint) || theType == typeof(PointWrapper)
				? p : new PointWrapper(p);
		}

		/// <summary>
		/// Factory that creates an immutable point from the given size/dimensions.
		/// </summary>
		/// <param name="size">point to create coordinates from</param>
		/// <returns>point with width and height of the given dimensions</returns>
		/// <see cref="IPoint"/>
		public static IPoint FromSize(ISize size) {
			if (size == null) 
				throw new ArgumentNullException("size", "size cannot be null!");
			// Width and Height are read live from size on each access, so the result follows later
			// changes to size.
			return new SizePoint(size);
		}

		/// <summary>
		/// Returns an immutable representation of the vector from <code>anchor</code> to <code>point</code>.
		/// </summary>
		/// <param name="anchor">the anchor, i.e. the starting point of the vector</param>
		/// <param name="point">the ending point of the vector</param>
		/// <returns>a point representing the immutable vector from <code>anchor</code> to <code>point</code></returns>
		public static IPoint Difference(IPoint anchor, IPoint point) {
			// Neither argument is copied. X and Y are recomputed on every read, so the vector
			// changes when either point moves. For anchor (1, 2) and point (4, 6) the result is
			// (3, 4).
			return new DifferencePoint(anchor, point);
		}

		#region Nested type: DifferencePoint
		class DifferencePoint : IPoint {
			readonly IPoint anchor;
			readonly IPoint p;

			public DifferencePoint(IPoint anchor, IPoint p) {
				this.anchor = anchor;
				this.p = p;
			}

			public double X {
				get { return p.X - anchor.X; }
			}

			public double Y {
				get { return p.Y - anchor.Y; }
			}
		}
		#endregion

		#region Nested type: SizePoint
		class SizePoint : IPoint {
			readonly ISize size;
			
			public SizePoint(ISize size) {
				this.size = size;
			}

			public double X {
				get { return size.Width; }
			}

			public double Y {
				get { return size.Height; }
			}
		}
		#endregion
	}
}
