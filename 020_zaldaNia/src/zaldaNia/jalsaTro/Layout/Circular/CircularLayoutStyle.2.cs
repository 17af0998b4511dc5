/*
 * Three sbyte-backed styles: Cycle 0, Disk 1 and Organic 2.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
	public enum CircularLayoutStyle : sbyte
	{
		Cycle,
		Disk,
		Organic
	}
}
