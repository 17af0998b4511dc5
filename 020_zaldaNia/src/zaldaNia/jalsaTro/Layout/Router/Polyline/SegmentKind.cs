/*
 * Lists five segment kinds with explicit sbyte values 0 to 4; Straight is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum SegmentKind : sbyte
	{
		Straight = 0,
		StraightBending = 1,
		Bending = 2,
		UTurn = 3,
		End = 4
	}
}
