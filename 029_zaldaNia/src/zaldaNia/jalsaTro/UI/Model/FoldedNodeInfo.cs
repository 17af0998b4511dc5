namespace zaldaNia.jalsaTro.UI.Model {

	/// <summary>
	/// Describes a node of a folded graph by means of the master node it represents.
	/// </summary>
	public struct FoldedNodeInfo {

		internal FoldedNodeInfo(INode masterNode, bool collapsed) {
			this.masterNode = masterNode;
			this.collapsed = collapsed;
		}

		public FoldedNodeInfo(INode masterNode) : this(masterNode, true) {
		}

		public FoldedNodeInfo(FoldedGraph foldedGraph, INode localNode) {
			masterNode = foldedGraph.GetMaster<INode>(localNode);
			collapsed = true;
		}

		/// <summary>
		/// The master node that the local node represents.
		/// </summary>
		public INode MasterNode {
			get { return masterNode; }
		}

		internal bool Collapsed {
			get { return collapsed; }
		}

		internal readonly INode masterNode;

		internal readonly bool collapsed;
	}
}
