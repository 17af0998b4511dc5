/*
 * Side placement mode; Center is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout {
	public enum SideMode : sbyte {
		Center = 0,
		Side = 1,
		SingleSide = 2
	}
}
