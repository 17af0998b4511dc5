namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Two layout styles; Incremental is the default value 0.
	/// </summary>
	public enum LayoutStyle : sbyte {
		Incremental = 0,
		FromScratch = 1,
	}
}
