/*
 * Describes an arrow's stroke, fill, length and crop length within a coordinate context, and
 * appends the arrow's outline to a path at an anchor, pointing along a direction, with a given
 * length.
 */
namespace jhp8
{
	public interface IArrowRenderer
	{
		GPrp GetStroke([Lh03] ICoordinateContext context);

		IPrv GetFill([Lh03] ICoordinateContext context);

		double GetLength([Lh03] ICoordinateContext context);

		double GetCropLength([Lh03] ICoordinateContext context);

		void AppendPath([Lh03] ICoordinateContext context, [Lh03] Ph0S path, zaldaNia.Geometry.PointD anchor, zaldaNia.Geometry.PointD direction, double length);
	}
}
