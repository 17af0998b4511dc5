/*
 * Turns an item id into derived ids for its proxy, group, label and bend nodes, and into an item
 * identity.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IProxyIdFactory
	{
		object GetProxyNodeId(object forNodeId);
		object GetItemIdentity(object forItemId);
		object GetGroupNodeId(object forNodeId);
		object GetLabelNodeId(object forNodeId);
		object GetBendNodeId(object forNodeId);
	}
}
