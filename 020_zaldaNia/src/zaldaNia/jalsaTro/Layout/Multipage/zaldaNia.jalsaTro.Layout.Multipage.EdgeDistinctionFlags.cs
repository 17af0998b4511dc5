/*
 * Combinable bit flags: multi-edges 1, directions 2, types 4, so all three together give 7.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	[System.Flags]
	public enum EdgeDistinctionFlags : sbyte
	{
		DistinguishMultiEdges = 0x01,
		DistinguishDirections = 0x02,
		DistinguishTypes = 0x04
	}
}
