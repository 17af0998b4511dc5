/*
 * Seven sbyte styles numbered 0 to 6, with Normal first and FixedBox last.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	public enum OrthogonalLayoutStyle : sbyte
	{
		Normal = 0,
		Uniform = 1,
		Box = 2,
		Mixed = 3,
		NormalTree = 4,
		FixedMixed = 5,
		FixedBox = 6,
	}
}
