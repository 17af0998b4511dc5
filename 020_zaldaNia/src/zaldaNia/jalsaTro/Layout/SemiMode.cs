namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// None is 1, not 0.
	/// </summary>
	[System.Flags]
	public enum SemiMode : sbyte {
		None = 1,
		Semi = 2,
	}
}
