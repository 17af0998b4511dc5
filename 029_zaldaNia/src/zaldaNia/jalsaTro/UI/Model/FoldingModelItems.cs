namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Encapsulates a master node along with its current granularity state.
	/// </summary>
	/// <remarks>
	/// This class is used to abstract from the fact that nodes can have multiple representations, e.g.
	/// their collapsed/expanded state.
	/// </remarks>
	public struct FoldedNode
	{
		internal readonly INode masterNode;
		internal readonly bool collapsed;

		internal FoldedNode(INode master, bool collapsed)
		{
			masterNode = master;
			this.collapsed = collapsed;
		}

		/// <summary>
		/// Creates a new instance of this class with the given <paramref name="masterNode"/>
		/// and a default value of <c>true</c> for the <c>collapsed</c> state.
		/// </summary>
		public FoldedNode(INode masterNode)
			: this(masterNode, true)
		{
		}

		/// <summary>
		/// Creates a new instance of this class with the master equivalent of <paramref name="localNode"/>
		/// and a default value of <c>true</c> for the <c>collapsed</c> state.
		/// </summary>
		public FoldedNode(FoldedGraph foldedGraph, INode localNode)
		{
			masterNode = foldedGraph.GetMasterItem(localNode);
			collapsed = true;
		}

		/// <summary>
		/// Gets the master item representing this representation.
		/// </summary>
		public INode MasterNode
		{
			get { return masterNode; }
		}

		/// <summary>
		/// Gets whether this representation is the collapsed one.
		/// </summary>
		internal bool Collapsed
		{
			get { return collapsed; }
		}
	}

	/// <summary>
	/// Encapsulates a master port along with its current granularity state.
	/// </summary>
	/// <remarks>
	/// This class is used to abstract from the fact that port can have multiple representations.
	/// Thus, even unfolded ports have two possible representation states: Either the actual port location or a location
	/// visually occupied by some ancestor edge.
	/// </remarks>
	public struct FoldedPort
	{
		internal readonly IPort masterPort;
		internal readonly bool atDummy;

		internal FoldedPort(IPort masterPort, bool atDummy)
		{
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		/// <summary>
		/// Creates a new instance of this class with the given <paramref name="masterPort"/>.
		/// </summary>
		public FoldedPort(IPort masterPort)
			: this(masterPort, true)
		{
		}

		/// <summary>
		/// Creates a new instance of this class with the master equivalent of <paramref name="localPort"/>.
		/// </summary>
		public FoldedPort(FoldedGraph foldedGraph, IPort localPort)
		{
			masterPort = foldedGraph.GetMasterItem(localPort);
			atDummy = !foldedGraph.IsMasterItem((INode)localPort.Owner);
		}

		/// <summary>
		/// Gets the master item representing this representation.
		/// </summary>
		public IPort MasterPort
		{
			get { return masterPort; }
		}

		/// <summary>
		/// Gets if this representation is one where the port is located at its associated dummy.
		/// </summary>
		public bool AtDummy
		{
			get { return atDummy; }
		}
	}
}
