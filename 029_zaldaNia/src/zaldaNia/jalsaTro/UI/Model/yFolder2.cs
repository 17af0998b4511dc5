/*
 * Two value types identify folded-graph elements by their master element plus one flag: collapsed
 * for nodes, at-dummy for ports, each either given directly or derived from a local element.
 */
namespace zaldaNia.jalsaTro.UI.Model {
	public struct FoldedNode {
		internal readonly INode masterNode;
		internal readonly bool collapsed;
		internal FoldedNode(INode masterNode, bool collapsed) {
			this.masterNode = masterNode;
			this.collapsed = collapsed;
		}
		/// <summary>
		/// Defaults to collapsed.
		/// </summary>
		public FoldedNode(INode masterNode)
			: this(masterNode, true) {
		}
		/// <summary>
		/// Always records collapsed, whatever the local node's current state.
		/// </summary>
		public FoldedNode(FoldedGraph foldedGraph, INode localNode) {
			this.masterNode = foldedGraph.GetMaster<INode>(localNode);
			this.collapsed = true;
		}
		public INode MasterNode {
			get
			{
				return this.masterNode;
			}
		}
		internal bool Collapsed {
			get
			{
				return this.collapsed;
			}
		}
	}

	public struct FoldedPort {
		internal readonly IPort masterPort;
		internal readonly bool atDummy;
		internal FoldedPort(IPort masterPort, bool atDummy) {
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}
		/// <summary>
		/// Defaults to at-dummy.
		/// </summary>
		public FoldedPort(IPort masterPort)
			: this(masterPort, true) {
		}
		public FoldedPort(FoldedGraph foldedGraph, IPort localPort) {
			this.masterPort = foldedGraph.GetMaster<IPort>(localPort);
			// True when the port's local owner node is not expanded.
			this.atDummy = !foldedGraph.IsExpanded((INode)(object)localPort.Owner);
		}

		public IPort MasterPort {
			get
			{
				return this.masterPort;
			}
		}
		public bool AtDummy {
			get
			{
				return this.atDummy;
			}
		}
	}}
