namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Two label sides; Center is the default value 0.
	/// </summary>
	public enum LabelSide : sbyte {
		Center = 0,
		Side = 1,
	}
}
