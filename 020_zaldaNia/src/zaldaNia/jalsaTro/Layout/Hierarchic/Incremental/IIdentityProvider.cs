namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIdentityProvider
	{
		/// <summary>
		/// The incremental hints factory: each method gives the hint for a node or an edge that the
		/// layouter reads from its incremental hints data provider.
		/// </summary>
		object GetNodeLayerHint(object forNode);
		object GetNodeSequenceHint(object forNode);
		object GetEdgeLayerHint(object forEdge);
		object GetEdgeSequenceHint(object forEdge);
		object GetNodeExactCoordinatesHint(object forNode);
		object GetNodeExactLayerHint(object forNodeId);
		object GetNodeExactSequenceHint(object forNodeId);
	}
}
