using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
	/// Specifies what a (local) node should be joined with in the context of (graph) merging or ungrouping.
	/// </summary>
	/// <remarks>
	/// <para>
	/// In the context of (graph) merging, (nodes and) ports that shall be joined together may be unneccessarily
	/// replicated in the local graph. The result is a graph with possibly too many nodes and ports that are overlapping.
	/// The condition for determining whether two objects overlap can be defined with a predicate. For example, such a
	/// predicate may test equality of tags. As a result, all objects of the local graph that overlap with any object in
	/// the master graph are identified as equivalent and a mapping from the local graph to the master graph is established.
	/// </para>
	/// <para>
	/// In the context of ungroupig however, this mapping from the local graph to the master graph is actually established
	/// beforehand during the relocation process, i.e. the creation of new nodes and ports in contrast to reusing existing
	/// ones. For generating visually consistent layouts in the aftermath, the global algorithms need to know about these
	/// mappings however.
	/// </para>
	/// </remarks>
  public struct FoldedNode
  {
    internal readonly INode Node;
    internal readonly bool IsCollapsed;
    internal FoldedNode(INode node, bool isCollapsed)
    {
      this.Node = node;
      this.IsCollapsed = isCollapsed;
    }

    ///<summary>
    ///Initializes a new instance of the <see cref="T:FoldedNode"/> structure.
    ///</summary>
    ///<param name="masterNode">The master node to which the node shall be anchored.</param>
    public FoldedNode(INode masterNode) : this(masterNode, true)
    {
    }

    ///<summary>
    ///Initializes a new instance of the <see cref="T:FoldedNode"/> structure.
    ///</summary>
    ///<remarks>
    ///A dummy node is anchored to its master node during ungrouping, and maps to a node of a nested graph after
    ///ungrouping.</remarks>
    ///<param name="foldedGraph">The graph managed by the folder.</param>
    ///<param name="localNode">The local node, i.e. a node in the managed graph.</param>
    public FoldedNode(FoldedGraph foldedGraph, INode localNode)
    {
      this.Node = foldedGraph.daaadlfth<INode>(localNode);
      this.IsCollapsed = true;
    }

    ///<summary>
    ///Gets the displayed master node of the corresponding local node.
    ///</summary>
    ///<value>The master node.</value>
    public INode MasterNode
    {
      get
      {
        return this.Node;
      }
    }

    internal bool Collapsed
    {
      get
      {
        return this.IsCollapsed;
      }
    }
  }

  /// <summary>
	/// Specifies what a (local) port should be joined with in the context of (graph) merging or ungrouping.
	/// </summary>
	/// <remarks>
	/// <para>
	/// In the context of (graph) merging, (nodes and) ports that shall be joined together may be unneccessarily
	/// replicated in the local graph. The result is a graph with possibly too many nodes and ports that are overlapping.
	/// The condition for determining whether two objects overlap can be defined with a predicate. For example, such a
	/// predicate may test equality of tags. As a result, all objects of the local graph that overlap with any object in
	/// the master graph are identified as equivalent and a mapping from the local graph to the master graph is established.
	/// </para>
	/// <para>
	/// In the context of ungrouping however, this mapping from the local graph to the master graph is actually established
	/// beforehand during the relocation process, i.e. the creation of new nodes and ports in contrast to reusing existing
	/// ones. For generating visually consistent layouts in the aftermath, the global algorithms need to know about these
	/// mappings however.
	/// </para>
	/// </remarks>
  public struct FoldedPort
  {
    internal readonly Port Port;
    internal readonly bool IsDummy;
    internal FoldedPort(Port port, bool isDummy)
    {
      this.Port = port;
      this.IsDummy = isDummy;
    }

    ///<summary>
    ///Initializes a new instance of the <see cref="T:FoldedPort"/> structure.
    ///</summary>
    ///<param name="masterPort">The master port to which the port shall be anchored.</param>
    public FoldedPort(Port masterPort) : this(masterPort, true)
    {
    }

    ///<summary>
    ///Initializes a new instance of the <see cref="T:FoldedPort"/> structure.
    ///</summary>
    ///<param name="foldedGraph">The graph managed by the folder.</param>
    ///<param name="localPort">The local port, i.e. a port in the managed graph.</param>
    public FoldedPort(FoldedGraph foldedGraph, Port localPort)
    {
      this.Port = foldedGraph.daaadlfth<Port>(localPort);
      this.IsDummy = !foldedGraph.hjjrklfmds(localPort.Owner);
    }

    ///<summary>
    ///Gets the displayed master port of the corresponding local port.
    ///</summary>
    ///<value>The master port.</value>
    public Port MasterPort
    {
      get
      {
        return this.Port;
      }
    }

    /// <summary>
    /// Indicates a port's candiacy for replacement with a dummy node.
    /// </summary>
    public bool AtDummy {
      get {
        return this.IsDummy;
      }
    }
  }
}
