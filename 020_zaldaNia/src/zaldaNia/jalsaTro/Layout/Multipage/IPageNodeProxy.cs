/*
 * Node proxy view giving the represented node, page number, NodeType, id and a referencing node.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageNodeProxy
	{
		zaldaNia.jalsaTro.Algorithms.Node RepresentedNode{get;}

		int PageNo{get;}

		NodeType Type{get;}

		object Id{get;}

		zaldaNia.jalsaTro.Algorithms.Node ReferencingNode{get;}
	}
}
