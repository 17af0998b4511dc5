namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Provides access to master port information of a <see cref="T:zaldaNia.jalsaTro.UI.Model.IFoldingView" /> instance.
	/// </summary>
	public struct FoldedPortReference
	{
		internal readonly IPort MasterPortRef;

		internal readonly bool IsAtDummy;

		internal FoldedPortReference(IPort masterPort, bool atDummy)
		{
			MasterPortRef = masterPort;
			IsAtDummy = atDummy;
		}

		/// <summary>Creates a new <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedPortReference" /> instance.</summary>
		/// <param name="masterPort">The master port from the associated <see cref="T:zaldaNia.jalsaTro.UI.Model.IFoldingView" /> instance.</param>
		public FoldedPortReference(IPort masterPort) : this(masterPort, atDummy: true)
		{
		}

		/// <summary>Creates a new <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedPortReference" /> instance.</summary>
		/// <param name="foldedGraph">The folded graph to get the folder port information from.</param>
		/// <param name="localPort">The local port to look up in <paramref name="foldedGraph" />.</param>
		public FoldedPortReference(IFoldingView foldedGraph, IPort localPort)
		{
			MasterPortRef = foldedGraph.GetFoldedItem(localPort);
			IsAtDummy = !foldedGraph.jcihijerfe((INode)localPort.Owner);
		}

		/// <summary>
		/// Gets the master port.
		/// </summary>
		public IPort MasterPort => MasterPortRef;

		public bool AtDummy => IsAtDummy;
	}
}
