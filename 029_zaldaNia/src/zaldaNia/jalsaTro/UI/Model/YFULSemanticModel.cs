namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A type-safe struct whose instances reference the visual representation of a node on a subgraph level.
	/// </summary>
	/// <remarks>
	/// Instances of this type can be used in business logic and encapsulate one or more visual representations 
	/// of a node. They provide safe access to the actual node.
	/// The fact that instances of this type both are structs and are immutable enforces the flow modelled in
	/// the business logic tier and prevents unwanted side-effects.
	/// </remarks>
	public struct FoldedNode
	{
		internal readonly INode masterNodeRef;
		internal readonly bool isCollapsed;
		internal FoldedNode(INode masterNode, bool collapsed){
			this.masterNodeRef = masterNode;
			this.isCollapsed = collapsed;
		}
		public FoldedNode(INode masterNode) : this(masterNode, true){
		}
		public FoldedNode(FoldedGraph foldedGraph, INode localNode) {
			this.masterNodeRef = foldedGraph.GetMaster<INode>(localNode);
			this.isCollapsed = true;
		}
		public INode MasterNode { get { return masterNodeRef; } }
		internal bool Collapsed { get { return isCollapsed; } }
	}
	/// <summary>
	/// A type-safe struct whose instances references the visual representation of a port on a subgraph level.
	/// </summary>
	/// <remarks>
	/// Instances of this type can be used in business logic and encapsulate one or more visual representations 
	/// of a port. They provide safe access to the actual port.
	/// The fact that instances of this type both are structs and are immutable enforces the flow modelled in
	/// the business logic tier and prevents unwanted side-effects.
	/// </remarks>
	public struct FoldedPort
	{
		internal readonly Port masterPortRef;
		internal readonly bool atDummyFlag;
		internal FoldedPort(Port masterPort, bool atDummy)
		{
			this.masterPortRef = masterPort;
			this.atDummyFlag = atDummy;
		}
		public FoldedPort(Port masterPort) : this(masterPort, true){
		}
		public FoldedPort(FoldedGraph foldedGraph, Port localPort) {
			this.masterPortRef = foldedGraph.GetMaster<Port>(localPort);
			this.atDummyFlag = !foldedGraph.IsInnerNode((INode)localPort.Owner);
		}
		public Port MasterPort { get { return masterPortRef; } }
		public bool AtDummy { get { return atDummyFlag; } }
	}

}
