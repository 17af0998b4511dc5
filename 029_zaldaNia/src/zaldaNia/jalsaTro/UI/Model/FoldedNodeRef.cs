/*
 * Immutable value naming a node by its FoldedGraph master node, together with a collapsed flag.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedNodeRef
	{
		internal readonly INode masterNode;

		internal readonly bool collapsed;

		internal FoldedNodeRef(INode masterNode, bool collapsed)
		{
			this.masterNode = masterNode;
			this.collapsed = collapsed;
		}

		public FoldedNodeRef(INode masterNode)
			: this(masterNode, collapsed: true)
		{
		}

		public FoldedNodeRef(FoldedGraph foldedGraph, INode localNode)
		{
			// Maps a local node to its master; the public constructors always set collapsed to
			// true, so only the internal constructor can pass false.
			masterNode = foldedGraph.GetMaster(localNode);
			collapsed = true;
		}

		public INode MasterNode
		{
			get
			{
				return masterNode;
			}
		}

		internal bool Collapsed
		{
			get
			{
				return collapsed;
			}
		}
	}
}
