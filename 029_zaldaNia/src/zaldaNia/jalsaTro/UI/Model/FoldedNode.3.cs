namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Represents a node of the master graph.
	/// </summary>
	public struct FoldedNode
	{
		internal readonly INode foldedMaster;
		internal readonly bool collapsed;

		internal FoldedNode(INode masterNode, bool collapsed)
		{
			this.foldedMaster = masterNode;
			this.collapsed = collapsed;
		}

		/// <summary>
		/// Creates a new instance that represents the specified master node.
		/// </summary>
		/// <param name="masterNode">Master graph node.</param>
		public FoldedNode(INode masterNode)
			: this(masterNode, true)
		{
		}

		/// <summary>
		/// Creates a new instance that represents the master node of the specified folded graph node.
		/// </summary>
		/// <param name="foldedGraph">The folded graph</param>
		/// <param name="localNode">Folded graph node.</param>
		public FoldedNode(FoldingGraph foldedGraph, INode localNode)
		{
			this.foldedMaster = foldedGraph.GetMasterItem(localNode);
			this.collapsed = true;
		}

		/// <summary>
		/// Gets the master graph node.
		/// </summary>
		public INode MasterNode
		{
			get
			{
				return this.foldedMaster;
			}
		}

		internal bool Collapsed
		{
			get
			{
				return this.collapsed;
			}
		}
	}
}
