/*
 * Lists node intersection modes with explicit sbyte values 0 to 2; IntersectionBox is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum NodeIntersectionMode : sbyte
	{
		IntersectionBox = 0,
		NodeCenter = 1,
		LessMovement = 2
	}
}
