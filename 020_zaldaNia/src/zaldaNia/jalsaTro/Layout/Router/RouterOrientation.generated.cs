/*
 * Lists two router orientations with explicit sbyte values; Vertical is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RouterOrientation : sbyte
	{
		Vertical = 0,
		Horizontal = 1
	}
}
