/*
 * Three sbyte anchor modes numbered 0 to 2, with IntersectionBox first.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum EdgeAnchorMode : sbyte
	{
		IntersectionBox = 0,
		NodeCenter = 1,
		LessMovement = 2,
	}
}
