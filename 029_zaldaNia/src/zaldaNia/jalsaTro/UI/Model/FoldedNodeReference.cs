namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Provides access to master node information of a <see cref="T:zaldaNia.jalsaTro.UI.Model.IFoldingView" /> instance.
	/// </summary>
	public struct FoldedNodeReference
	{
		internal readonly INode MasterNodeRef;
		internal readonly bool IsCollapsed;

		internal FoldedNodeReference(INode masterNode, bool collapsed)
		{
			MasterNodeRef = masterNode;
			IsCollapsed = collapsed;
		}

		/// <summary>Creates a new <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedNodeReference" /> instance.</summary>
		/// <param name="masterNode">The master node from the associated <see cref="T:zaldaNia.jalsaTro.UI.Model.IFoldingView" /> instance.</param>
		public FoldedNodeReference(INode masterNode) : this(masterNode, collapsed: true)
		{
		}

		/// <summary>Creates a new <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedNodeReference" /> instance.</summary>
		/// <param name="foldedGraph">The folded graph to get the folder node information from.</param>
		/// <param name="localNode">The local node to look up in <paramref name="foldedGraph" />.</param>
		public FoldedNodeReference(IFoldingView foldedGraph, INode localNode)
		{
			MasterNodeRef = foldedGraph.GetFoldedItem(localNode);
			IsCollapsed = true;
		}

		/// <summary>
		/// Gets the master node.
		/// </summary>
		public INode MasterNode => MasterNodeRef;

		internal bool Collapsed => IsCollapsed;
	}
}
