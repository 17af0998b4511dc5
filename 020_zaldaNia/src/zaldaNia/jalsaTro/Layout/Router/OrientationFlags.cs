/*
 * Bit-style values: Both is 3, the OR of Vertical 1 and Horizontal 2, with None 0.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum OrientationFlags : sbyte
	{
		None = 0,
		Vertical = 1,
		Horizontal = 2,
		Both = 3
	}
}
