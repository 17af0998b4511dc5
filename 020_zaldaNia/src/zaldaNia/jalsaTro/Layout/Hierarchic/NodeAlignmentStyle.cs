namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Two node alignment styles; Compact is the default value 0.
	/// </summary>
	public enum NodeAlignmentStyle : sbyte {
		Compact = 0,
		Topmost = 1,
	}
}
