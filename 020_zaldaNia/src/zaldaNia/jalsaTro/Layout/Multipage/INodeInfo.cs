/*
 * Declares read-only node info: the represented and referencing nodes, page number, NodeType and
 * object id.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface INodeInfo
	{
		zaldaNia.jalsaTro.Algorithms.Node RepresentedNode
		{
			get;
		}
		int PageNo
		{
			get;
		}
		NodeType Type
		{
			get;
		}
		object Id
		{
			get;
		}
		zaldaNia.jalsaTro.Algorithms.Node ReferencingNode
		{
			get;
		}
	}
}
