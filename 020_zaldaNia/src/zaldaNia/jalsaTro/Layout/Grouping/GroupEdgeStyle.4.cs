namespace zaldaNia.jalsaTro.Layout.Grouping
{
	/// <summary>
	/// Adopt is 0. The values 1 and 2 are unused, and the options continue at 3 and 4.
	/// </summary>
	public enum GroupEdgeStyle: sbyte
	{
		/// <summary>
		/// This option specifies that edge lines acutally coming to a group node
		/// through its shared border with a parent group will be rerouted to the
		/// node's border.<br/> This avoids parallel lines that differ invisibly in
		/// small lateral offsets.<br/> This option is the only supported one if
		/// group nodes are resizable and don't have a shared border.
		/// </summary>
		Adopt = 0,
		/// <summary>
		/// This option specifies that edge lines that pass through group borders
		/// behind one-sided may be edited to be orthogonal-segmented.
		/// </summary>
		Orthogonal = 3,
		/// <summary>
		/// This option specifies that edge lines that pass through group borders
		/// behind one-sided may be edited to be straight-lined. This works only
		/// well if centering direction is One-sided.
		/// </summary>
		Straightline = 4
	}
}
