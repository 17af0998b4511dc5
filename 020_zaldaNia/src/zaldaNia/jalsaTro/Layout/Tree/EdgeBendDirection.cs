/*
 * The values 0 to 3 are declared out of order; HorizontalDownward holds zero, so it is the
 * default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum EdgeBendDirection : sbyte {
		VerticalToLeft = 1,
		VerticalToRight = 3,
		HorizontalUpward = 2,
		HorizontalDownward = 0
	}
}
