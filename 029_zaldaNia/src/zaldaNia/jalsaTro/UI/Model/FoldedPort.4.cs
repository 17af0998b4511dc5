namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// <context package="demo='Model'">
	/// <description>
	/// Represents a reference to a (master) port in a <see cref="IModelItem"/> implementation.
	/// </description>
	/// </context>
	/// </summary>
	public struct FoldedPort {
		internal readonly IPort Port;
		internal readonly bool IsDummy;
		internal FoldedPort(IPort masterPort, bool atDummy) {
			this.Port = masterPort;
			this.IsDummy = atDummy;
		}

		/// <summary>
		/// Initializes a new <see cref="FoldedPort"/>.
		/// </summary>
		/// <param name="masterPort">A port in the master graph.</param>
		public FoldedPort(IPort masterPort) : this(masterPort, true) {}

		/// <summary>
		/// Initializes a new <see cref="FoldedPort"/>.
		/// </summary>
		/// <param name="foldedGraph">The graph derived from the master graph by folding operations.</param>
		/// <param name="localPort">A port in <paramref name="foldedGraph"/></param>
		public FoldedPort(FoldedGraph foldedGraph, IPort localPort) {
			this.Port = foldedGraph.itcootdco(localPort);
			this.IsDummy = !foldedGraph.tngdphoicq(localPort.Owner);
		}

		/// <summary>
		/// Returns the port in the master graph.
		/// </summary>
		public IPort MasterPort {
			get { return this.Port; }
		}

		/// <summary>
		/// Returns whether the port actually contains <see cref="MasterPort"/> or is a dummy.
		/// </summary>
		public bool AtDummy {
			get { return this.IsDummy; }
		}
	}
}
