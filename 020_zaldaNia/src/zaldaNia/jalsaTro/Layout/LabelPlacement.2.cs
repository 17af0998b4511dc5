namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible orientations for edge labels.
	/// <seealso cref="LabelDistanceMode"/>
	/// </summary>
	public enum LabelPlacement: sbyte
	{
		/// <summary>The label should be positioned centrally along the edge.</summary>
		Center = 0,
		/// <summary>The label should be positioned at the start of the edge.</summary>
		Tail = 1,
		/// <summary>The label should be positioned at the end of the edge.</summary>
		Head = 2,
		/// <summary>The label should be placed to the left of the edge.</summary>
		Left = 3,
		/// <summary>The label should be placed to the right of the edge.</summary>
		Right = 4
	}
}
