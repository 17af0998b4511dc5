/*
 * Three sbyte-backed ways of placing edge endpoints, with IntersectionBox as 0.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum EdgeEndpointMode : sbyte
	{
		IntersectionBox,
		NodeCenter,
		LessMovement
	}
}
