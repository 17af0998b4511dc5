/*
 * Value types that pair a master-graph node or port with its folding state; the constructors
 * taking a FoldedGraph first map a local element to its master.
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
		/// Public callers can only create the collapsed state; the expanded state comes only from
		/// the internal constructor.
		/// </summary>
		public FoldedNode(INode masterNode) : this(masterNode, true) {
		}

		public FoldedNode(FoldedGraph foldedGraph, INode localNode) {
			masterNode = foldedGraph.GetMaster(localNode);
			collapsed = true;
		}

		public INode MasterNode {
			get {
				return masterNode;
			}
		}

		internal bool Collapsed {
			get {
				return collapsed;
			}
		}
	}

	public struct FoldedPort {
		internal readonly Port masterPort;

		internal readonly bool atDummy;

		internal FoldedPort(Port masterPort, bool atDummy) {
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		public FoldedPort(Port masterPort) : this(masterPort, true) {
		}

		public FoldedPort(FoldedGraph foldedGraph, Port localPort) {
			masterPort = foldedGraph.GetMaster(localPort);
			// The port counts as at the dummy when its owner, which must cast to INode, is not
			// expanded in this folded graph.
			atDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
		}

		public Port MasterPort {
			get {
				return masterPort;
			}
		}

		public bool AtDummy {
			get {
				return atDummy;
			}
		}
	}
}
