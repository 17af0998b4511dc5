namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary> The policy will fix some parts of the existing graph and allow
	/// other parts to be moved for adapting the graph drawing to the
	/// insertion of a set of new items. This can be used for incremental
	/// insertion of edges and nodes into an existing graph.</summary>
	public enum IncrementalPlacement: sbyte
	{
		/// <summary>Unspecified policy.</summary>
		None = - 1,
		/// <summary>Fixpoint policy that specifies the existing layering be retained while the new part of the layout is
		/// processed.</summary>
		LayerIncrementally = 0,
		/// <summary>Fixpoint policy that specifies the existing sequencing be retained while the new part of the layout is
		/// processed.</summary>
		SequenceIncrementally = 1,
		/// <summary>Fixpoint policy that specifies fixation of current positions of layers and node/bend sequences.</summary>
		PlaceUsingExactCoordinates = 4,
		/// <summary>Fixpoint policy.</summary>
		PlaceUsingExactSequenceCoordinates = 5,
		/// <summary>Fixpoint policy that specifies fixation of the current position of layers.</summary>
		PlaceUsingExactLayerCoordinates = 6
	}
}
