namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible `sandwich' locations for edge labels, i.e.
	/// locations relative to the line connecting the edge's end points.
	/// </summary>
	public enum CardinalSide: sbyte
	{
		/// <summary> Specifies no constraint </summary>
		Any = 0,
		/// <summary> Specifies northern position </summary>
		North = 1,
		/// <summary> Specifies southern position </summary>
		South = 2,
		/// <summary> Specifies eastern position </summary>
		East = 4,
		/// <summary> Specifies western position</summary>
		West = 8
	}
}
