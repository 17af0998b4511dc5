/*
 * A signed preference: Min is -1, Any is 0 and Max is 1, so a negative value means Min and a
 * positive one means Max.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum IntervalPreference : sbyte
	{
		Min = -1,
		Max = 1,
		Any = 0
	}
}
