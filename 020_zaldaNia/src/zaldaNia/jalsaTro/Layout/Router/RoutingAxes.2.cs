/*
 * Both is 3, the bitwise sum of Vertical 1 and Horizontal 2.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RoutingAxes : sbyte
	{
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3,
	}
}
