/*
 * Text anchor point; the members start at 1, so zero has no name.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum TextAnchor : sbyte {
		Center = 1,
		UpperLeft = 2
	}
}
