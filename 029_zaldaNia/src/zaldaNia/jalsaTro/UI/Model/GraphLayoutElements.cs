/*
 * Two immutable value types, each pairing a master node or port with one flag; the public
 * single-argument constructors set that flag to true, and the FoldedGraph constructors store
 * whatever edmpdaqae returns for the local item as the master.
 */
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedNode
	{
		internal readonly INode masterNode;
		internal readonly bool collapsed;

		internal FoldedNode(INode masterNode, bool collapsed)
		{
			this.masterNode = masterNode;
			this.collapsed = collapsed;
		}

		public FoldedNode(INode masterNode)
			: this(masterNode, collapsed: true)
		{
		}

		public FoldedNode(FoldedGraph foldedGraph, INode localNode)
		{
			masterNode = foldedGraph.edmpdaqae<INode>(localNode);
			collapsed = true;
		}

		public INode MasterNode => masterNode;

		internal bool Collapsed => collapsed;
	}

	public struct FoldedPort
	{
		internal readonly Port masterPort;
		internal readonly bool atDummy;

		internal FoldedPort(Port masterPort, bool atDummy)
		{
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		public FoldedPort(Port masterPort)
			: this(masterPort, atDummy: true)
		{
		}

		public FoldedPort(FoldedGraph foldedGraph, Port localPort)
		{
			masterPort = foldedGraph.edmpdaqae<Port>(localPort);
			// AtDummy is the negation of licsnqnmkk applied to the port's owner, which is cast to
			// INode.
			atDummy = !foldedGraph.licsnqnmkk((INode)localPort.Owner);
		}

		public Port MasterPort => masterPort;

		public bool AtDummy => atDummy;
	}
}
