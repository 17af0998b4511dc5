/*
 * Two sbyte axes: Vertical is 0, the default, and Horizontal is 1.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum AxisOrientation : sbyte
	{
		Vertical = 0,
		Horizontal = 1,
	}
}
