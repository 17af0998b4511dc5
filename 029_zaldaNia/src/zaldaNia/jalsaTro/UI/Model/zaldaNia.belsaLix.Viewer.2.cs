/*
 * Two read-only value structs each pair a graph element with a flag: a node with a collapsed flag,
 * or a port with a dummy flag, both filled from a local element through FoldedGraph.GetMaster.
 */
namespace zaldaNia.jalsaTro.UI.Model {
	public struct FoldedNodeInfo {
		internal readonly INode Node;

		internal readonly bool IsCollapsed;

		internal FoldedNodeInfo(INode node, bool isCollapsed) {
			this.Node = node;
			this.IsCollapsed = isCollapsed;
		}

		public FoldedNodeInfo(INode masterNode)
			: this(masterNode, true) {}

		/// <summary>
		/// Resolves the local node to its master through the folded graph and marks it collapsed,
		/// whatever the node's actual expansion state.
		/// </summary>
		public FoldedNodeInfo(FoldedGraph foldedGraph, INode localNode) {
			this.Node = foldedGraph.GetMaster(localNode);
			this.IsCollapsed = true;
		}

		public INode MasterNode {
			get {
				return this.Node;
			}
		}

		internal bool Collapsed {
			get {
				return this.IsCollapsed;
			}
		}
	}

	public struct FoldedPortInfo {
		internal readonly IPort Port;

		internal readonly bool IsDummy;

		internal FoldedPortInfo(IPort port, bool isDummy) {
			this.Port = port;
			this.IsDummy = isDummy;
		}

		public FoldedPortInfo(IPort masterPort)
			: this(masterPort, true) {}

		public FoldedPortInfo(FoldedGraph foldedGraph, IPort localPort) {
			this.Port = foldedGraph.GetMaster(localPort);
			// The port counts as dummy exactly when its owner node is not expanded in the folded
			// graph.
			this.IsDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
		}

		public IPort MasterPort {
			get {
				return this.Port;
			}
		}

		public bool AtDummy {
			get {
				return this.IsDummy;
			}
		}
	}
}
