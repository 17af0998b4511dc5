/*
 * Page-level edge: its id, its PageEdgeKind and the graph edge it represents.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageEdge
	{
		object Id { get; }
		PageEdgeKind Type { get; }
		Edge RepresentedEdge { get; }
	}
}
