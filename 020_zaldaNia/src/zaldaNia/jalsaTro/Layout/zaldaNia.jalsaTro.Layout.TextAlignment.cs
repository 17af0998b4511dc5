/*
 * Text alignment choices numbered 1 to 4; zero has no name.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum TextAlignment {
		Leading = 1,
		Trailing = 2,
		Justified = 3,
		Center = 4
	}
}
