namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Represents a port of the master graph, or the dummy port that indicates an edge is attached to
	/// a collapsed group.
	/// </summary>
	public struct FoldedPort
	{
		internal readonly IPort foldedPort;
		internal readonly bool dummyFlag;

		internal FoldedPort(IPort masterPort, bool atDummy)
		{
			this.foldedPort = masterPort;
			this.dummyFlag = atDummy;
		}

		/// <summary>
		/// Creates a new instance that represents the specified master port.
		/// </summary>
		/// <param name="masterPort">Master graph port.</param>
		public FoldedPort(IPort masterPort)
			: this(masterPort, true)
		{
		}

		/// <summary>
		/// Creates a new instance that represents the master port of the specified folded graph port.
		/// The instance is marked as dummy if the owner of the port is not expanded.
		/// </summary>
		/// <param name="foldedGraph">The folded graph.</param>
		/// <param name="localPort">Folded graph port.</param>
		public FoldedPort(FoldingGraph foldedGraph, IPort localPort)
		{
			this.foldedPort = foldedGraph.GetMasterItem(localPort);
			this.dummyFlag = !foldedGraph.IsExpanded((INode)localPort.Owner);
		}

		/// <summary>
		/// Gets the master graph port.
		/// </summary>
		public IPort MasterPort
		{
			get
			{
				return this.foldedPort;
			}
		}

		/// <summary>
		/// Gets whether the dummy port has been returned as a result of a collapsed group.
		/// </summary>
		public bool AtDummy
		{
			get
			{
				return this.dummyFlag;
			}
		}
	}
}
