/*
 * Both is 3, which is the bitwise union of Vertical (1) and Horizontal (2); None holds zero.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
	public enum AxisConstraint : sbyte {
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3
	}
}
