/*
 * Page-level node with represented and referencing nodes, a page number, a node type and an id.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageNode
	{
		Node RepresentedNode { get; }
		int PageNo { get; }
		NodeType Type { get; }
		object Id { get; }
		Node ReferencingNode { get; }
	}
}
