/*
 * Five sbyte edge styles, numbered 0 to 4 from Orthogonal to Octilinear.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialEdgeStyle : sbyte
	{
		Orthogonal,
		Straightline,
		Automatic,
		Organic,
		Octilinear
	}
}
