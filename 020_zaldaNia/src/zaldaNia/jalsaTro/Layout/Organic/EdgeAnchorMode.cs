/*
 * Three sbyte edge anchor choices: intersection box, node center, or less movement.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum EdgeAnchorMode : sbyte
	{
		IntersectionBox,
		NodeCenter,
		LessMovement
	}
}
