/*
 * Five sbyte styles, from Orthogonal at 0 to Octilinear at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialLayoutStyle : sbyte
	{
		Orthogonal = 0,
		Straightline = 1,
		Automatic = 2,
		Organic = 3,
		Octilinear = 4,
	}
}
