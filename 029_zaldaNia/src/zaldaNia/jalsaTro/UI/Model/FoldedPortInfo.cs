namespace zaldaNia.jalsaTro.UI.Model {

	/// <summary>
	/// Describes a port of a folded graph by means of the master port it represents.
	/// </summary>
	public struct FoldedPortInfo {

		internal FoldedPortInfo(IPort masterPort, bool atDummy) {
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		public FoldedPortInfo(IPort masterPort) : this(masterPort, true) {
		}

		public FoldedPortInfo(FoldedGraph foldedGraph, IPort localPort) {
			masterPort = foldedGraph.GetMaster<IPort>(localPort);
			atDummy = !foldedGraph.IsExpanded((INode) localPort.Owner);
		}

		/// <summary>
		/// The master port that the local port represents.
		/// </summary>
		public IPort MasterPort {
			get { return masterPort; }
		}

		/// <summary>
		/// Whether the port belongs to a node that is not expanded.
		/// </summary>
		public bool AtDummy {
			get { return atDummy; }
		}

		internal readonly IPort masterPort;

		internal readonly bool atDummy;
	}
}
