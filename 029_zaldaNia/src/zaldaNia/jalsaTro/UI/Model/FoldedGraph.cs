/*
 * Pairs a master node or port with a flag for its folded state. Each struct can be built from the
 * master item, with the flag defaulting to true, or from a FoldedGraph and a local item, which
 * resolves the master through GetMaster.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedNodeInfo
	{
		internal readonly INode NodeValue;

		internal readonly bool CollapsedFlag;

		internal FoldedNodeInfo(INode masterNode, bool collapsed)
		{
			NodeValue = masterNode;
			CollapsedFlag = collapsed;
		}

		public FoldedNodeInfo(INode masterNode)
			: this(masterNode, true)
		{
		}

		public FoldedNodeInfo(FoldedGraph foldedGraph, INode localNode)
		{
			NodeValue = foldedGraph.GetMaster<INode>(localNode);
			// The node is marked collapsed whatever its state in the graph.
			CollapsedFlag = true;
		}

		public INode MasterNode => NodeValue;

		internal bool Collapsed => CollapsedFlag;
	}

	public struct FoldedPortInfo
	{
		internal readonly IPort PortValue;

		internal readonly bool AtDummyFlag;

		internal FoldedPortInfo(IPort masterPort, bool atDummy)
		{
			PortValue = masterPort;
			AtDummyFlag = atDummy;
		}

		public FoldedPortInfo(IPort masterPort)
			: this(masterPort, true)
		{
		}

		public FoldedPortInfo(FoldedGraph foldedGraph, IPort localPort)
		{
			PortValue = foldedGraph.GetMaster<IPort>(localPort);
			// The flag is true exactly when the port's owning node is not expanded.
			AtDummyFlag = !foldedGraph.IsExpanded((INode)localPort.Owner);
		}

		public IPort MasterPort => PortValue;

		public bool AtDummy => AtDummyFlag;
	}
}
