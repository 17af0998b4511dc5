/*
 * Seven sbyte edge styles, numbered 0 to 6 from Normal to FixedBox.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	public enum OrthogonalEdgeStyle : sbyte
	{
		Normal,
		Uniform,
		Box,
		Mixed,
		NormalTree,
		FixedMixed,
		FixedBox
	}
}
