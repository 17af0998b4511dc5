namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Five label positions coded 0 to 4; Center is the default value.
	/// </summary>
	public enum EdgeLabelPosition : sbyte {
		Center = 0,
		Tail = 1,
		Head = 2,
		Left = 3,
		Right = 4,
	}
}
