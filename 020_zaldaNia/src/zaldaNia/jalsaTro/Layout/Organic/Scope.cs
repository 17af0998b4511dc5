namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Determines which nodes are laid out.
	/// </summary>
	public enum Scope : sbyte
	{
		/// <summary>
		/// The values do not follow declaration order: MainlySubset is 1 and Subset is 2. Compare
		/// by name, not by ordering of the underlying numbers.
		/// </summary>
		All = 0,
		Subset = 2,
		MainlySubset = 1
	}
}
