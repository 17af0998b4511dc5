/*
 * None is 0, Vertical 1, Horizontal 2 and Both 3, which is numerically Vertical OR Horizontal.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RoutingAxes : sbyte
	{
		None,
		Vertical,
		Horizontal,
		Both
	}
}
