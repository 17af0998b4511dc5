namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Three port label sides coded 0 to 2.
	/// </summary>
	public enum PortLabelSide : sbyte {
		Center = 0,
		Side = 1,
		SingleSide = 2,
	}
}
