/*
 * Min is -1, Max is 1 and Any is 0, so the default is Any.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public enum IntervalBound : sbyte {
		Min = -1,
		Max = 1,
		Any = 0
	}
}
