using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Locates segments of an edge.
	/// </summary>
	public interface IEdgeSegmentLocator
	{
		/// <summary>
		/// Determines the insertion index for the given location on the edge.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="graph">The graph.</param>
		/// <param name="edge">The edge.</param>
		/// <param name="location">The location.</param>
		int GetInsertionIndex(IInputModeContext context, IGraph graph, IEdge edge, PointD location);
	}
}
