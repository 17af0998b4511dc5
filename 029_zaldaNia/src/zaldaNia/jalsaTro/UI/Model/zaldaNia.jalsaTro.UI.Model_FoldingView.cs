namespace zaldaNia.jalsaTro.UI.Model {
/// <summary>
/// Describes a node of a <see cref="FoldedGraph"/> by the master node it represents
/// and its collapsed state.
/// </summary>
public struct FoldedNodeInfo {
	//the master node
	internal readonly INode masterRef;
	//the node's collapsed state
	internal readonly bool collapsedFlag;
	
	internal FoldedNodeInfo(INode masterNode, bool collapsed) {
		this.masterRef = masterNode;
		this.collapsedFlag = collapsed;
	}

	/// <summary>
	/// Constructs the info for the given master node in the collapsed state.
	/// </summary>
	/// <param name="masterNode">The master node.</param>
	public FoldedNodeInfo(INode masterNode) : this(masterNode, true){
		
	}

	/// <summary>
	/// Constructs the info for a given node in a <see cref="FoldedGraph"/>.
	/// </summary>
	/// <param name="foldedGraph">
	/// The folded graph that contains <paramref name="localNode"/>.
	/// </param>
	/// <param name="localNode">The node in the folded graph.</param>
	public FoldedNodeInfo(FoldedGraph foldedGraph, INode localNode) {
		this.masterRef = foldedGraph.GetMasterItem<INode>(localNode);
		this.collapsedFlag = true;
	}

	/// <summary>
	/// Gets the master node.
	/// </summary>
	public INode MasterNode {
		get {
			return masterRef;
		}
	}

	internal bool Collapsed {
		get {
			return collapsedFlag;
		}
	}
}


/// <summary>
/// Describes a port of a <see cref="FoldedGraph"/> by the master port it represents
/// and whether it is located at a dummy node.
/// </summary>
public struct FoldedPortInfo {
	//the master port
	internal readonly IPort masterPortRef;
	//indicates where the port is located
	internal readonly bool atDummyFlag;

	internal FoldedPortInfo(IPort masterPort, bool atDummy) {
		this.masterPortRef = masterPort;
		this.atDummyFlag = atDummy;
	}

	/// <summary>
	/// Constructs the info for the given master port located at a dummy node.
	/// </summary>
	/// <param name="masterPort">The master port.</param>
	public FoldedPortInfo(IPort masterPort) : this(masterPort, true) {
	}

	/// <summary>
	/// Constructs the info for a given port in a <see cref="FoldedGraph"/>.
	/// </summary>
	/// <param name="foldedGraph">
	/// The folded graph that contains <paramref name="localPort"/>.
	/// </param>
	/// <param name="localPort">The port in the folded graph.</param>
	public FoldedPortInfo(FoldedGraph foldedGraph, IPort localPort) {
		this.masterPortRef = foldedGraph.GetMasterItem<IPort>(localPort);
		this.atDummyFlag = !foldedGraph.IsInnerNode((INode)localPort.Owner);
	}

	/// <summary>
	/// Gets the master port.
	/// </summary>
	public IPort MasterPort {
		get {
			return masterPortRef;
		}
	}

	/// <summary>
	/// Gets whether the port is located at a dummy node.
	/// </summary>
	public bool AtDummy {
		get {
			return atDummyFlag;
		}
	}
}
}
