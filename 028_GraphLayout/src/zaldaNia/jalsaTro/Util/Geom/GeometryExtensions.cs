using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using YRectangle = zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD;
using YDimension = zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D;
using YPoint = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
using YPointD = zaldaNia.jalsaTro.Util.Geom.AbstractPoint.Double;
using YOrientedRectangle = zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle;
using PointBase = zaldaNia.jalsaTro.Util.Geom.AbstractPoint;

namespace zaldaNia.jalsaTro.Util.Geom
{
	/// <summary>
	/// Utility class to convert structures between the geometry namespaces.
	/// </summary>
	public static class GeometryExtensions
	{
		/// <summary>
		/// Converts a <see cref="RectangleBase"/> to a <see cref="RectD"/>.
		/// </summary>
		/// <param name="rect">The Rectangle to be converted.</param>
		/// <returns>The converted <see cref="RectD"/>.</returns>
		public static RectD ToRectD(this RectangleBase rect)
		{
			// Copies the coordinates one to one. There is no rounding and no normalisation of
			// negative sizes.
			return new RectD(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts a <see cref="Rectangle"/> to a <see cref="RectD"/>.
		/// </summary>
		/// <param name="rect">The Rectangle to be converted.</param>
		/// <returns>The converted <see cref="RectD"/>.</returns>
		public static RectD ToRectD(this Rectangle rect)
		{
			// X, Y, Width and Height are the same virtual members the RectangleBase overload reads,
			// so both overloads give the same values.
			return new RectD(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts a zaldaNia.jalsaTro.Algorithms.Geometry rectangle to a <see cref="RectD"/>.
		/// </summary>
		/// <param name="rect">The Rectangle to be converted.</param>
		/// <returns>The converted <see cref="RectD"/>.</returns>
		public static RectD ToRectD(this YRectangle rect)
		{
			// Width and height are the ones the rectangle inherits from YDimension; X and Y are its
			// own.
			return new RectD(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts an <see cref="Insets"/> to a <see cref="InsetsD"/>.
		/// </summary>
		/// <param name="insets">The Insets to be converted.</param>
		/// <returns>The converted <see cref="InsetsD"/>.</returns>
		public static InsetsD ToInsetsD( this Insets insets )
		{
			// The arguments are passed in left, top, right, bottom order, each side mapped to the
			// side of the same name.
			return new InsetsD(insets.left, insets.top, insets.right, insets.bottom);
		}

		/// <summary>
		/// Converts a zaldaNia.jalsaTro.Algorithms.Geometry dimension to a <see cref="SizeD"/>.
		/// </summary>
		/// <param name="dimension">The dimension to be converted.</param>
		/// <returns>The converted <see cref="SizeD"/>.</returns>
		public static SizeD ToSizeD( this YDimension dimension )
		{
			return new SizeD(dimension.Width, dimension.Height);
		}

		/// <summary>
		/// Converts a <see cref="PointBase"/> to a PointD.
		/// </summary>
		/// <param name="point">The Point to be converted.</param>
		/// <returns>The converted <see cref="PointD"/>.</returns>
		public static PointD ToPointD(this PointBase point)
		{
			return new PointD(point.X, point.Y);
		}

		/// <summary>
		/// Converts a zaldaNia.jalsaTro.Algorithms.Geometry point to a <see cref="PointD"/>.
		/// </summary>
		/// <param name="point">The point to be converted.</param>
		/// <returns>The converted <see cref="PointD"/>.</returns>
		public static PointD ToPointD( this YPoint point )
		{
			return new PointD(point.X, point.Y);
		}

		/// <summary>
		/// Converts a zaldaNia.jalsaTro.Algorithms.Geometry double point to a <see cref="PointD"/>.
		/// </summary>
		/// <param name="point">The point to be converted.</param>
		/// <returns>The converted <see cref="PointD"/>.</returns>
		public static PointD ToPointD( this YPointD point )
		{
			return new PointD(point.X, point.Y);
		}

		/// <summary>
		/// Converts a <see cref="RectD"/> to a <see cref="RectangleBase.Double"/>.
		/// </summary>
		/// <param name="rect">The RectD to be converted.</param>
		/// <returns>The converted rectangle.</returns>
		public static RectangleBase.Double ToRectangleDouble( this RectD rect )
		{
			return new RectangleBase.Double(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts a <see cref="RectD"/> to a <see cref="Rectangle"/>.
		/// </summary>
		/// <param name="rect">The RectD to be converted.</param>
		/// <returns>The converted <see cref="Rectangle"/>.</returns>
		public static Rectangle ToRectangle( this RectD rect )
		{
			// The int casts truncate toward zero. For example, X 2.7 becomes 2 and -2.7 becomes
			// -2, and a width of 0.9 becomes 0. A round trip through RectD can therefore lose up
			// to one unit per component.
			return new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height);
		}

		/// <summary>
		/// Converts an oriented rectangle to a zaldaNia.jalsaTro.Algorithms.Geometry oriented rectangle.
		/// </summary>
		/// <param name="rect">The oriented rectangle to be converted.</param>
		/// <returns>The converted oriented rectangle.</returns>
		public static YOrientedRectangle ToAlgorithmOrientedRect([NotNull] this Canvas.Geometry.IOrientedAnchor rect)
		{
			// The anchor, the size and the up vector are copied unchanged. The up vector is not
			// normalised here, so both sides describe the same rotation only if the values already
			// agree.
			return new YOrientedRectangle(rect.AnchorX, rect.AnchorY, rect.Width, rect.Height, rect.UpX, rect.UpY);
		}

		/// <summary>
		/// Converts a zaldaNia.jalsaTro.Algorithms.Geometry oriented rectangle to an oriented rectangle.
		/// </summary>
		/// <param name="rect">The oriented rectangle to be converted.</param>
		/// <returns>The converted oriented rectangle.</returns>
		public static Canvas.Geometry.IOrientedAnchor ToCanvasOrientedRect([NotNull] this YOrientedRectangle rect)
		{
			// Inverse of ToAlgorithmOrientedRect. The same six values are passed through in the
			// same order.
			return new Canvas.Geometry.OrientedRectangle(rect.AnchorX, rect.AnchorY, rect.Width, rect.Height, rect.UpX, rect.UpY);
		}

		/// <summary>
		/// Converts a <see cref="RectD"/> to a zaldaNia.jalsaTro.Algorithms.Geometry rectangle.
		/// </summary>
		/// <param name="rect">The RectD to be converted.</param>
		/// <returns>The converted zaldaNia.jalsaTro.Algorithms.Geometry rectangle.</returns>
		public static YRectangle ToAlgorithmsRect( this RectD rect )
		{
			return new YRectangle( rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Converts a <see cref="SizeD"/> to a zaldaNia.jalsaTro.Algorithms.Geometry dimension.
		/// </summary>
		/// <param name="sizeD">The SizeD to be converted.</param>
		/// <returns>The converted dimension.</returns>
		public static YDimension ToAlgorithmsSize( this SizeD sizeD )
		{
			return new YDimension(sizeD.Width, sizeD.Height);
		}

		/// <summary>
		/// Converts a <see cref="InsetsD"/> to an <see cref="Insets"/>.
		/// </summary>
		/// <param name="insetsD">The <see cref="InsetsD"/> to be converted.</param>
		/// <returns>The converted <see cref="Insets"/>.</returns>
		public static Insets ToInsets(this InsetsD insetsD)
		{
			// The Insets constructor here receives top, left, bottom, right, in that order. This
			// is not the left, top, right, bottom order that ToInsetsD uses when it builds an
			// InsetsD.
			return new Insets(insetsD.Top, insetsD.Left, insetsD.Bottom, insetsD.Right);
		}

		/// <summary>
		/// Converts a <see cref="PointD"/> to a zaldaNia.jalsaTro.Algorithms.Geometry point.
		/// </summary>
		/// <param name="point">The PointD to be converted.</param>
		/// <returns>The converted zaldaNia.jalsaTro.Algorithms.Geometry point.</returns>
		public static YPoint ToAlgorithmsPoint( this PointD point )
		{
			// The coordinates are passed through as doubles, with no rounding.
			return new YPoint( point.X, point.Y);
		}

		/// <summary>
		/// Converts a <see cref="PointD"/> to a <see cref="PointBase.Double"/>.
		/// </summary>
		/// <param name="point">The PointD to be converted.</param>
		/// <returns>The converted point.</returns>
		public static PointBase.Double ToPointDouble( this PointD point )
		{
			return new PointBase.Double(point.X, point.Y);
		}

		/// <summary>
		/// Converts a <see cref="PointD"/> to a zaldaNia.jalsaTro.Algorithms.Geometry double point.
		/// </summary>
		/// <param name="point">The PointD to be converted.</param>
		/// <returns>The converted zaldaNia.jalsaTro.Algorithms.Geometry double point.</returns>
		public static YPointD ToAlgorithmsPointD( this PointD point )
		{
			// Same values as ToAlgorithmsPoint, but the result is a YPointD rather than a YPoint.
			return new YPointD(point.X, point.Y);
		}
	}
}
