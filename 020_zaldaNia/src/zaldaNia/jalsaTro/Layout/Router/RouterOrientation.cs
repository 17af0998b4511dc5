/*
 * Two orientations: Vertical at 0 and Horizontal at 1.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RouterOrientation : sbyte
	{
		Vertical,
		Horizontal
	}
}
