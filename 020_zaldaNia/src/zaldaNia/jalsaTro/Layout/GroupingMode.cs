namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Three grouping modes coded 0 to 2; IgnoreGroups is the default.
	/// </summary>
	public enum GroupingMode : sbyte {
		IgnoreGroups = 0,
		OnlyGroups = 1,
		Mixed = 2,
	}
}
