/*
 * Five sbyte segment shapes, from Straight at 0 to End at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum PathSegmentType : sbyte
	{
		Straight = 0,
		StraightBending = 1,
		Bending = 2,
		UTurn = 3,
		End = 4,
	}
}
