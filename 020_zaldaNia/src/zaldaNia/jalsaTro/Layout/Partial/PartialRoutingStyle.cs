/*
 * Five sbyte-backed routing styles, from Orthogonal at 0 through Octilinear at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialRoutingStyle : sbyte
	{
		Orthogonal,
		Straightline,
		Automatic,
		Organic,
		Octilinear
	}
}
