/*
 * Lists seven edge bend styles with explicit sbyte values 0 to 6; Normal is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	public enum EdgeBendStyle : sbyte
	{
		Normal = 0,
		Uniform = 1,
		Box = 2,
		Mixed = 3,
		NormalTree = 4,
		FixedMixed = 5,
		FixedBox = 6
	}
}
