/*
 * Label side choice; Center is the zero default and Side the alternative.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum LabelPlacementSide : sbyte {
		Center = 0,
		Side = 1
	}
}
