/*
 * Computes the bounds rectangle of a group node within a graph.
 */
namespace jhp8
{
	public interface IGroupBoundsCalculator
	{
		zaldaNia.Geometry.RectD CalculateBounds([Lh03] IGraph graph, [Lh03] zaldaNia.Graph.INode groupNode);
	}
}
