using zaldaNia.Collections;
using zaldaNia.Utils;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.UI.Model
{

	/// <summary>
	/// Structure that describes the contextual information of a single node explicitly in terms
	/// of the master graph to which this node belongs.
	/// </summary>
	public struct FoldedNode
	{
		internal readonly INode masterNode;
		internal readonly bool collapsed;

		internal FoldedNode(INode masterNode, bool collapsed)
		{
			this.masterNode = masterNode;
			this.collapsed = collapsed;
		}

		/// <summary>
		/// Creates a new model item from the given node of the master graph.
		/// </summary>
		public FoldedNode(INode masterNode)
			: this(masterNode, true)
		{
		}

		/// <summary>
		/// Creates a new model item from the given node of the given folded graph view.
		/// </summary>
		public FoldedNode(FoldedGraph foldedGraph, INode localNode)
		{
			masterNode = foldedGraph.GetMasterItem<INode>(localNode);
			collapsed = true;
		}

		/// <summary>
		/// Gets the node from the master graph that this item represents.
		/// </summary>
		public INode MasterNode
		{
			get { return masterNode; }
		}
		
		internal bool Collapsed
		{
			get { return collapsed; }
		}
	}

	/// <summary>
	/// Structure that describes the contextual information of a single port explicitly in terms
	/// of the master graph to which this port belongs.
	/// </summary>
	public struct FoldedPort
	{
		internal readonly GraphPort masterPort;
		internal readonly bool atDummy;

		internal FoldedPort(GraphPort masterPort, bool atDummy)
		{
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		/// <summary>
		/// Creates a new model item from the given port of the master graph.
		/// </summary>
		public FoldedPort(GraphPort masterPort)
			: this(masterPort, true)
		{
		}

		/// <summary>
		/// Creates a new model item from the given port of the given folded graph view.
		/// </summary>
		public FoldedPort(FoldedGraph foldedGraph, GraphPort localPort)
		{
			masterPort = foldedGraph.GetMasterItem<GraphPort>(localPort);
			atDummy = !foldedGraph.IsVisible((INode)localPort.Owner);
		}

		/// <summary>
		/// Gets the port from the master graph that this item represents.
		/// </summary>
		public GraphPort MasterPort
		{
			get { return masterPort; }
		}
		
		public bool AtDummy
		{
			get { return atDummy; }
		}
	}
}
