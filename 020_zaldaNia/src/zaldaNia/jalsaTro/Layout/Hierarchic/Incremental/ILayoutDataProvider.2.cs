/*
 * Maps graph nodes to group cells and edges to edge layout info.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface ILayoutDataProvider {
		IGroupCell GetNodeInfo(Node node);

		IEdgeLayoutInfo GetEdgeInfo(Edge edge);
	}
}
