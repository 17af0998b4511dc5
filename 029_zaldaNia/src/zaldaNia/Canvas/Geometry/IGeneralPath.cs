/*
 * Declares enums for insert position, path segment kinds and figure fill modes, plus an interface
 * that sets bounds from a position and a size.
 */
namespace zaldaNia.Canvas.Geometry
{
	public enum InsertPosition
	{
		Prepend,

		Append
	}

	public interface IBoundsSetter
	{
		void SetBounds(double x, double y, double w, double h);
	}
}

namespace zaldaNia.Canvas.Drawing
{
	public enum PathSegmentType
	{
		MoveTo = 0,

		LineTo = 1,

		QuadTo = 2,

		CubicTo = 3,

		Close = 4
	}

	public enum FigureFillMode
	{
		Never = 0,

		Always = 1,

		FillClosedFigures = 2
	}
}
