namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Layering is 1 and Sequencing 2.
	/// </summary>
	public enum LayoutPhase: sbyte
	{
		/// <summary>Phase for performing layering. </summary>
		Layering = 1,
		/// <summary>Phase for performing sequence assignment. </summary>
		Sequencing = 2
	}
}
