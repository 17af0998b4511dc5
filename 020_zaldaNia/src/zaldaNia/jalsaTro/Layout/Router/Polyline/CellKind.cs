/*
 * Five sbyte cell kinds, valued 0 to 4, from Straight to End.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum CellKind : sbyte
	{
		Straight,
		StraightBending,
		Bending,
		UTurn,
		End
	}
}
