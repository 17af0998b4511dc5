/*
 * Five sbyte-backed styles, numbered 0 to 4; Orthogonal holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
	public enum RoutingStyle : sbyte {
		Orthogonal = 0,
		Straightline = 1,
		Automatic = 2,
		Organic = 3,
		Octilinear = 4
	}
}
