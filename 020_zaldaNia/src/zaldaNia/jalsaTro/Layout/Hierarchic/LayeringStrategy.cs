namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Six layering strategies coded 0 to 5; Pendulum is the default value.
	/// </summary>
	public enum LayeringStrategy : sbyte {
		Pendulum = 0,
		LinearSegments = 1,
		Polyline = 2,
		Tree = 3,
		Simplex = 4,
		MedianSimplex = 5,
	}
}
