/*
 * Corner drawing style; Orthogonal is the zero default and Rounded the alternative.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum CornerStyle : sbyte {
		Orthogonal = 0,
		Rounded = 1
	}
}
