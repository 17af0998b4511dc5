namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Two routing styles; Orthogonal is the default value 0.
	/// </summary>
	public enum EdgeRoutingStyle : sbyte {
		Orthogonal = 0,
		Rounded = 1,
	}
}
