/*
 * Five sbyte-backed segment types, numbered 0 to 4; Straight holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public enum SegmentType : sbyte {
		Straight = 0,
		StraightBending = 1,
		Bending = 2,
		UTurn = 3,
		End = 4
	}
}
