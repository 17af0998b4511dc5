/*
 * Edge drawing style: orthogonal (0) or rounded (1).
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum EdgeStyle: sbyte
	{
		Orthogonal = 0,
		Rounded = 1
	}
}
