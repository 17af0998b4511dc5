using zaldaNia.jalsaTro.Algorithms;
using LineSegment=zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment;
using Rectangle=zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Interface to store labels and corresponding layout information.
	/// </summary>
	public interface IEdgeLabel: ILayoutLabel
	{
		/// <summary>
		/// Model that interprets ModelParameter.
		/// </summary>
		IEdgeLabelModel LabelModel
		{ get; }
		EdgeLabelModelParameter ModelParameter
		{ get; }
	}
}
