/*
 * Lists five layout styles with explicit sbyte values 0 to 4; Orthogonal is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum LayoutStyle : sbyte
	{
		Orthogonal = 0,
		Straightline = 1,
		Automatic = 2,
		Organic = 3,
		Octilinear = 4
	}
}
