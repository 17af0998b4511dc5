/*
 * Seven sbyte-backed orthogonal edge styles, from Normal at 0 through FixedBox at 6.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	public enum OrthogonalEdgeLayoutStyle : sbyte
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
