/*
 * Five sbyte-backed segment kinds, from Straight at 0 through End at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum PathSegmentKind : sbyte
	{
		Straight,
		StraightBending,
		Bending,
		UTurn,
		End
	}
}
