namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Four directions coded 0 to 3, with None set to -1 for no direction.
	/// </summary>
	public enum Direction : sbyte {
		Up = 2,
		Down = 0,
		Left = 3,
		Right = 1,
		None = -1,
	}
}
