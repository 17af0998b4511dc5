/*
 * Holds one INode filter and registers it under NodeStyleKey.Cct4 through ApplyObjectMapping.
 * NodeItems creates an empty filter on first read, but ApplyLayout uses the field, which stays
 * null until NodeItems is read or set.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	public class NodeItemsBinding : LayoutBindingBase
	{
		[NotNull]
		public ItemFilter<INode> NodeItems
		{
			get
			{
				ItemFilter<INode> result;
				if ((result = this.nodeItems) == null)
				{
					result = (this.nodeItems = new ItemFilter<INode>());
				}
				return result;
			}
			set
			{
				this.nodeItems = value;
			}
		}

		internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData data)
		{
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, NodeStyleKey.Cct4, this.nodeItems);
		}

		private ItemFilter<INode> nodeItems;
	}
}
