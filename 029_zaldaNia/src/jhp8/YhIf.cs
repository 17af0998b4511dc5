/*
 * Computes an int for an edge at a PointD location within a graph.
 */
using zaldaNia.Geometry;
namespace jhp8
{
	public interface YhIf
	{
		int vYMp([Lh03] qhNH context, [Lh03] fhXg graph, [Lh03] Thdi edge, PointD location);
	}
}
