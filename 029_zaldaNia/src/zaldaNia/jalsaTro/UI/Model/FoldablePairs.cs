using zaldaNia.jalsaTro.Graph;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Represents a folded pair of a master node and a local node.
	/// </summary>
	/// <seealso cref="FoldedPort" />
	public struct FoldedNode
	{
	    /// <summary>
		/// Gets the node in the master graph.
		/// </summary>
		public INode MasterNode { get {return nodeRef;} }
		/// <summary>
		/// Gets whether this pairs' master node is collapsed in the local view.
		/// </summary>
		internal bool Collapsed { get {return isCollapsed;} }

		internal readonly INode nodeRef;
		internal readonly bool isCollapsed;


	  /// <summary>
		/// Initializes a new instance of the <see cref="FoldedNode"/> struct.
		/// </summary>
		/// <param name="masterNode">The node in the master graph.</param>
		/// <param name="collapsed">Whether the master node is collapsed in the local view.</param>
		internal FoldedNode(INode masterNode, bool collapsed)
		{
			nodeRef = masterNode;
			isCollapsed = collapsed;
		}
		public FoldedNode(INode masterNode) : this (masterNode, true)
		{
		}
	  /// <summary>
		/// Initializes a new instance of the <see cref="FoldedNode"/> struct.
		/// </summary>
		/// <param name="foldedGraph">The folded graph this pair will later belong to, required for efficient lookup.</param>
		/// <param name="localNode">The node in the local graph.</param>
		public FoldedNode(FoldedGraph foldedGraph, INode localNode)
		{
			nodeRef = foldedGraph.Up<INode>(localNode);
			isCollapsed = true;
		}
	}

	/// <summary>
	/// Represents a folded pair of a master port and a local port.
  /// </summary>
  /// <seealso cref="FoldedNode" />
	public struct FoldedPort
	{
	    /// <summary>
    /// Gets the port in the master graph.
    /// </summary>
    public Port MasterPort { get { return portRef ; } }
    /// <summary>
    /// Gets whether this pairs' master port is represented by a dummy node in the local view.
    /// </summary>
    public bool AtDummy { get { return isAtDummy ; } }

    internal readonly Port portRef ;
    internal readonly bool isAtDummy ;


    /// <summary>
    /// Initializes a new instance of the <see cref="FoldedPort"/> struct.
    /// </summary>
    /// <param name="masterPort">The port in the master graph.</param>
    /// <param name="atDummy">Whether the master port is represented by a dummy node in the local view.</param>
	  internal FoldedPort(Port masterPort, bool atDummy) {
		portRef = masterPort;
        isAtDummy = atDummy;
    }
    public FoldedPort(Port masterPort) : this(masterPort, true) {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FoldedPort"/> struct.
    /// </summary>
    /// <param name="foldedGraph">The folded graph this pair will later belong to, required for efficient lookup.</param>
    /// <param name="localPort">The port in the local graph.</param>
	  public FoldedPort(FoldedGraph foldedGraph, Port localPort) {
        portRef = foldedGraph.Up<Port>(localPort);
        isAtDummy = !foldedGraph.IsOnNormalNode((INode) localPort.Owner);
    }
  }
}
