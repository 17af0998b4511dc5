namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible locations of order of children in a node group.
	/// </summary>
	public enum TreeDirection: sbyte
	{
		/// <summary>
		/// The values do not follow declaration order: RightToLeft is 3 and BottomToTop is 2.
		/// </summary>
		TopToBottom = 0,
		LeftToRight = 1,
		RightToLeft = 3,
		BottomToTop = 2
	}
}
