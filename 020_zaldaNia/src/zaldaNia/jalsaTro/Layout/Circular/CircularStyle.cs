namespace zaldaNia.jalsaTro.Layout.Circular {
	/// <summary>
	/// Three circular styles stored as sbyte codes 0 to 2.
	/// </summary>
	public enum CircularStyle : sbyte {
		Cycle = 0,
		Disk = 1,
		Organic = 2,
	}
}
